/*
 * Supplies every culture the runtime knows as a standard value. Each CultureInfo is wrapped in a
 * CultureUniqueItem, the list is sorted, and each culture is stored with its item's text for
 * display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.Arena.UI.Visualization
{
    public class CultureTypeConverter : CustomValuesConverter
    {
        public CultureTypeConverter()
            : base()
        {
        }

        protected override void RefreshStandardValues(ITypeDescriptorContext context)
        {
            //if values is not defined, then use the resource property state
            if (context != null && m_standardValues.Count == 0)
            {
                // The rebuild is skipped for a null context or when m_standardValues already has
                // entries, so the culture list isn't rebuilt while it stays filled.
                List<CultureUniqueItem> cultureList = new List<CultureUniqueItem>();

                foreach (CultureInfo info in CultureInfo.GetCultures(CultureTypes.AllCultures))
                {
                    cultureList.Add(new CultureUniqueItem(info));
                }

                cultureList.Sort();

                foreach (CultureUniqueItem item in cultureList)
                {
                    m_standardValues.Add(item.Info, item.ToString());
                }
            }
        }
    }
}
