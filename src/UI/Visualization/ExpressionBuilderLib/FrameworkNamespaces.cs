// Namespaces of the program's older visualization framework that ExprnReplacements.cs and ExprnStats.cs
// import; nothing is used from them (the comments there name clsSimModel.AddStats() of that framework).

namespace ELDENIA.Arena.UI.Visualization.ApplicationCore { }

namespace ELDENIA.Arena.UI.Visualization.VisFramework.SimModel { }

namespace ELDENIA.Arena.UI.Visualization.VisFramework.SimModel.Methods { }

namespace ELDENIA.Arena.UI.Visualization.VisFramework.Utilities { }

namespace ELDENIA.Arena.UI.Visualization.VisFramework.Graphics { }
