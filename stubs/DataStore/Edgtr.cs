// Stand-in for the document store's edition (licence) check, ELDENIA.DataStore.Common.Edgtr.
// It answers as an unlicensed copy, always; nothing can set it otherwise.
namespace ELDENIA.DataStore.Common
{
    /// <summary>The product's edition check (the flag names are the library's own).</summary>
    public class Edgtr
    {
        private static readonly Edgtr s_inst = new Edgtr();

        internal Edgtr()
        {
        }

        public static Edgtr Inst
        {
            get { return s_inst; }
        }

        public bool Niedu
        {
            get { return false; }
        }

        public bool Sedu
        {
            get { return false; }
        }

        public bool Nied
        {
            get { return false; }
        }

        public bool Red
        {
            get { return true; }
        }
    }
}

namespace ELDENIA.ADK.UI.BusinessClasses
{
    /// <summary>
    /// The same check under the name that the plug-in's files reach through their common import;
    /// <c>Edgtr.Inst</c> is the one instance above.
    /// </summary>
    public sealed class Edgtr : ELDENIA.DataStore.Common.Edgtr
    {
        private Edgtr()
        {
        }
    }
}
