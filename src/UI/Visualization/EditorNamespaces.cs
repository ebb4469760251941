// Namespaces of the program that files of the dashboard editor import while using nothing from them.
namespace ELDENIA.Arena.UI.Helper { }
namespace ELDENIA.Arena.UI.Transactions { }
namespace ELDENIA.Arena.Localization { }
