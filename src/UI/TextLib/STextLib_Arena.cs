using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.TextLib
{
    /// <summary>
    /// Texts of the Arena visualization, read from the application string table under the key
    /// "STextLib_Arena.&lt;name&gt;".
    /// </summary>
    public static class STextLib_Arena
    {
        /// <summary>
        /// Message shown when a graphic file that is still in use is to be deleted.
        /// </summary>
        public static string Error_FileIsUsed_Delete
        {
            get
            {
                return CServiceManager.Instance.ApplicationResourceReader.GetString("", "STextLib_Arena.Error_FileIsUsed_Delete");
            }
        }
    }
}
