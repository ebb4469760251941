namespace ELDENIA.Arena.UI.Visualization {
    using System;
    using System.Windows.Forms;
    using System.Security;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.ComponentModel;

    /// <devdoc>
    /// A multiline text box control that supports formatted text.
    /// </devdoc>
    internal class RichTextBoxInternal : RichTextBox
    {
        /// <summary>
        /// OLE result returned when the window never had a drop target registered; revoking then is
        /// not an error.
        /// </summary>
        private const int DragDropNotRegistered = unchecked((int)0x80040100);

        /// <devdoc>
        /// Initialize a new instance of RichTextBox class.
        /// </devdoc>
        public RichTextBoxInternal()
        {
        }

        /// <summary>
        /// Drops are never enabled: the setter ignores every value, so the getter only reports the
        /// base state.
        /// </summary>
        public override bool AllowDrop {
            get {
                return base.AllowDrop;
            }
            set {
            }
        }

        /// <devdoc>
        /// Called when a handle is created for this control.
        ///
        /// When overriding this method, make sure you call the base implementation.
        /// </devdoc>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);

            // Native drag and drop is revoked for each new handle, because a recreated handle
            // would otherwise accept dragged content again.
            if (IsHandleCreated)
            {
                //If we revoke the ole drag drop then the cursor that the we want to show only works 
                //on whidbey version on windows operating system.
                int hr = UnsafeNativeMethods.RevokeDragDrop(new HandleRef(this, Handle));
                // Any failure other than "not registered" is raised as a Win32 exception carrying
                // the HRESULT.
                if (hr != 0 && hr != DragDropNotRegistered) {
                    throw new Win32Exception(hr);
                }
            }
        }
        
    }
}
