/*
 * Extends the standard designer image editor so the edited object can learn that a new image was
 * loaded, receiving the stream it was read from.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;


namespace ELDENIA.Arena.UI.Visualization
{
  public class ImageEditor : System.Drawing.Design.ImageEditor
  {
    public Stream OriginalStream { get; private set; }

    public DialogResult DialogResult { get; private set; }

    /// <summary>
    /// Read-only properties get no edit button; a null context still gets the modal dialog.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if ((context != null) && (context.PropertyDescriptor.IsReadOnly))
      {
        return UITypeEditorEditStyle.None;
      }
      return UITypeEditorEditStyle.Modal;
    }

    protected override Image LoadFromStream(Stream stream)
    {
      // Save the original image in case the image editor is cancelled
      DialogResult = DialogResult.OK;
      OriginalStream = stream;
      return ImageHelper.FromStreamSafe(stream);
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Set to Cancel before the base dialog runs, so it becomes OK only if LoadFromStream runs
      // during this edit. Feedback is sent only then, and only when the edited object implements
      // IUITypeEditorFeedback.
      DialogResult = DialogResult.Cancel;
      object result = base.EditValue(context, provider, value);
      if (DialogResult == DialogResult.OK && context != null && context.Instance != null && context.Instance is IUITypeEditorFeedback)
      {
        ((IUITypeEditorFeedback)context.Instance).EditorFeedback(context, this);
      }
      return result;
    }
  }
}
