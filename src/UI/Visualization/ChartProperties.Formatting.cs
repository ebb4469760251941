using System;

namespace ELDENIA.Arena.UI.Visualization
{
    public partial class ChartProperties
    {
        public partial class DataLabelsFormatting
        {
            /// <summary>
            /// The chart properties are the context the format values are read from and written to.
            /// </summary>
            public DataLabelsFormatting(ChartProperties parent)
                : base(() => parent)
            {
            }
        }

        public partial class ChartPropertiesAxis
        {
            public partial class ChartPropertiesAxisFormatting
            {
                /// <summary>
                /// The axis is the context the format values are read from and written to.
                /// </summary>
                public ChartPropertiesAxisFormatting(ChartPropertiesAxis parent)
                    : base(() => parent)
                {
                }
            }
        }
    }
}
