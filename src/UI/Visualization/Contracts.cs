using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// A dialog editor that reports whether the user changed anything and returns the edited value.
    /// </summary>
    public interface IUITypeEditorDlg : IPropertyEditorProvider
    {
        bool IsDirty { get;}
        object Value { get;}
        /// <summary>
        /// Preselects the item whose tag matches the given string when the dialog opens.
        /// </summary>
        void SetSelectedItem(string itemTag);
    }
    
    // When a UI type editor (i.e. a dialog editor) requires specialized feedback 
    // when the dialog editor is invoked, then the dialog editor shoud derive from
    // this interface rather than the standard UITypeEditor.
    public interface IUITypeEditorFeedback
    {
        /// <summary>
        /// Called when the dialog editor is invoked, with the property context and the editor
        /// instance.
        /// </summary>
        void EditorFeedback(ITypeDescriptorContext context, UITypeEditor editor);
    }

    public interface ITrackbarEditorFeedback
    {
        /// <summary>
        /// Reports a trackbar value change together with the original value; the change type tells
        /// a preview apart from a commit.
        /// </summary>
        void TrackbarEditorValueChanged(ITypeDescriptorContext context, object value, object originalValue, TrackbarEditorFeedbackValueChangeType valueChangeType);
    }

    public interface ISnapshotState
    {
        /// <summary>
        /// Holds a saved copy of state so it can be restored later.
        /// </summary>
        object Snapshot { get; set;}
    }

    // A generic interface that can be implemented by a UI type editor when specialized
    // conversion methods are required.  The type editor instance that implements this
    // interface must own all conversion methods so that no disparity will occur.
    //
    public interface IProvideFeedback
    {
        // The TypeConverter allows the implementer to perform some logic when the conversion
        // is allowed to proceed on its own.
        object ConvertTo(TypeConverter mainConverter, ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType);
        /// <summary>
        /// The main converter is passed in so the implementer can fall back on it for values it
        /// does not handle itself.
        /// </summary>
        object ConvertFrom(TypeConverter mainConverter, ITypeDescriptorContext context, CultureInfo culture, object value);
    }

    public interface IProjectValidation
    {
        /// <summary>
        /// Returns whether validation passed and appends found issues to items; the list is passed
        /// by ref and may be replaced.
        /// </summary>
        bool ValidateDesign(ProjectValidationScope scope, ref List<ADK.UI.Logging.TaskListItemBase> items);
        /// <summary>
        /// Validation checks that apply at run time, adding issues to items in the same way.
        /// </summary>
        bool ValidateRuntime(ref List<ADK.UI.Logging.TaskListItemBase> items);
    }

    // interface for the inner workings of the dialog close button.
    public interface ICollectionItemWrapper
    {
        /// <summary>
        /// The dialog editor that owns the wrapped item.
        /// </summary>
        IUITypeEditorDlg Parent { get;}
    }

    internal interface ILayoutControl
    {
        /// <summary>
        /// Settable, so callers can mark a layout control as empty.
        /// </summary>
        bool IsEmpty { get; set;}
    }

    public interface ILayoutPanelEditor
    {
        /// <summary>
        /// The layout panel being edited.
        /// </summary>
        LayoutPanel Panel { get;}
    }
}
