using System;
using System.Collections.Generic;
using System.ComponentModel;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Drop-down of an image property: the names of the open document's images, then the entries
    /// that let the property's setter browse the folders or the content library for a new image.
    /// </summary>
    public class LibraryFileConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> values = new List<string>();
            DataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
            BCObjectBase root = port != null ? port.DocumentRoot as BCObjectBase : null;
            ELDENIA.Arena3D.Design.Visualization document = root != null ? root.Data as ELDENIA.Arena3D.Design.Visualization : null;
            if (document != null)
            {
                foreach (ResourceFile file in document.Library.GraphicResources)
                {
                    if (file.Type != ResourceType.CAD)
                    {
                        values.Add(file.Name);
                    }
                }
                values.Sort(StringComparer.CurrentCultureIgnoreCase);
            }
            values.Add("<Browse folders...>");
            values.Add("<Browse library...>");
            return new StandardValuesCollection(values);
        }
    }
}
