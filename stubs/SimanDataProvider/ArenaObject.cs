// Stand-in for the simulation application's automation object (ELDENIA.Arena.SimanDataProvider.ArenaObject) and
// what it hands out: the open models (IModels, IModel) and each model's data access (VisualizationObject). The
// "application" lives in this process; its models are files of the stand-in's own format (ModelFile.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ELDENIA.Arena.SimanDataProvider
{
    /// <summary>
    /// The simulation application: its open models and their data access.
    /// </summary>
    public class ArenaObject
    {
        private static ArenaObject s_instance;

        private readonly ModelCollection m_models = new ModelCollection();

        private ArenaObject()
        {
        }

        /// <summary>The application, started on first use.</summary>
        public static ArenaObject Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ArenaObject();
                }
                return s_instance;
            }
        }

        public static bool IsArenaApplicationRunning
        {
            get { return s_instance != null; }
        }

        public IModels Models
        {
            get { return m_models; }
        }

        /// <summary>The model being run, or null.</summary>
        internal IModel RunningModel
        {
            get
            {
                foreach (IModel model in m_models)
                {
                    if (model.State != smStateType.Stopped)
                    {
                        return model;
                    }
                }
                return null;
            }
        }

        /// <summary>A new data access object for a model; the model's runs report the status expressions registered with it.</summary>
        public VisualizationObject GetVisualization(IModel model)
        {
            Model m = (Model)model;
            m.Visualization = new VisualizationObject(m);
            return m.Visualization;
        }

        /// <summary>Brings the application's window forward; the stand-in has none.</summary>
        public void Activate()
        {
        }
    }

    /// <summary>
    /// The models open in the simulation application.
    /// </summary>
    public interface IModels : IEnumerable<IModel>
    {
        /// <summary>A new, unsaved model from the default template.</summary>
        IModel Add();

        IModel Open(string path);
    }

    /// <summary>
    /// A simulation model (project) open in the simulation application.
    /// </summary>
    public interface IModel
    {
        /// <summary>The model file's full path; empty until a new model is saved.</summary>
        string FullName { get; }

        string Name { get; }

        DateTime LastModifiedDateTime { get; }

        string VisualizationFileName { get; set; }

        smStateType State { get; }

        void SaveAs(string path);

        void Activate();

        /// <summary>Ends the model's run.</summary>
        void End();
    }

    /// <summary>
    /// The models open in the application.
    /// </summary>
    internal sealed class ModelCollection : IModels
    {
        private readonly List<IModel> m_models = new List<IModel>();
        private int m_added;

        public IModel Add()
        {
            IModel model = new Model(string.Empty, "Model" + (++m_added), ModelFile.CreateNew());
            m_models.Add(model);
            return model;
        }

        /// <summary>Opens a model file, or returns the model already open from it.</summary>
        public IModel Open(string path)
        {
            string fullName = Path.GetFullPath(path);
            foreach (IModel open in m_models)
            {
                if (string.Equals(open.FullName, fullName, StringComparison.OrdinalIgnoreCase))
                {
                    return open;
                }
            }
            IModel model = new Model(fullName, Path.GetFileName(fullName), ModelFile.Load(fullName));
            m_models.Add(model);
            return model;
        }

        public IEnumerator<IModel> GetEnumerator()
        {
            return m_models.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A model open in the application, read again from its file when the file changes.
    /// </summary>
    internal sealed class Model : IModel
    {
        private string m_fullName;
        private string m_name;
        private ModelFile m_definition;
        private DateTime m_lastModified;

        internal Model(string fullName, string name, ModelFile definition)
        {
            m_fullName = fullName;
            m_name = name;
            m_definition = definition;
            m_lastModified = (fullName.Length > 0) ? File.GetLastWriteTime(fullName) : DateTime.Now;
        }

        /// <summary>The data access object last made for the model.</summary>
        internal VisualizationObject Visualization { get; set; }

        /// <summary>The engine running the model, or null.</summary>
        internal SimulationEngine RunningEngine { get; set; }

        internal ModelFile Definition
        {
            get
            {
                Refresh();
                return m_definition;
            }
        }

        public string FullName
        {
            get { return m_fullName; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public DateTime LastModifiedDateTime
        {
            get
            {
                Refresh();
                return m_lastModified;
            }
        }

        public string VisualizationFileName
        {
            get { return m_definition.VisualizationFileName; }
            set { m_definition.VisualizationFileName = value; }
        }

        public smStateType State
        {
            get { return (RunningEngine != null) ? smStateType.Running : smStateType.Stopped; }
        }

        public void SaveAs(string path)
        {
            string fullName = Path.GetFullPath(path);
            m_definition.Save(fullName);
            m_fullName = fullName;
            m_name = Path.GetFileName(fullName);
            m_lastModified = File.GetLastWriteTime(fullName);
        }

        /// <summary>Reads the model file again when it changed on disk.</summary>
        private void Refresh()
        {
            if (m_fullName.Length > 0 && File.Exists(m_fullName) && File.GetLastWriteTime(m_fullName) != m_lastModified)
            {
                m_definition = ModelFile.Load(m_fullName);
                m_lastModified = File.GetLastWriteTime(m_fullName);
            }
        }

        /// <summary>Brings the model's window forward; the stand-in has none.</summary>
        public void Activate()
        {
        }

        public void End()
        {
            if (RunningEngine != null)
            {
                RunningEngine.Stop();
            }
        }
    }

    /// <summary>
    /// An object of a model.
    /// </summary>
    public interface ISimanObject
    {
    }

    /// <summary>
    /// A model's objects by object space.
    /// </summary>
    public class SimanObjectCollection
    {
        private readonly Model m_model;

        internal SimanObjectCollection(Model model)
        {
            m_model = model;
        }

        public int Count(int space)
        {
            return m_model.Definition.GetObjectNames(space).Count;
        }

        public ISimanObject this[int space, int index]
        {
            get { return new SimanObject(m_model.Definition.GetObjectNames(space)[index]); }
        }

        private sealed class SimanObject : ISimanObject
        {
            private readonly string m_id;

            internal SimanObject(string id)
            {
                m_id = id;
            }

            public override string ToString()
            {
                return m_id;
            }
        }
    }

    /// <summary>
    /// The status expressions registered for a model's next run.
    /// </summary>
    public interface IStatusExpressions
    {
        int Count { get; }

        string this[int index] { get; }

        void Add(string expression);

        void AddRange(string[] expressions);
    }

    /// <summary>
    /// A model's data access for this program: its objects and elements, and the status expressions its runs report.
    /// </summary>
    public class VisualizationObject
    {
        private readonly Model m_model;
        private readonly SimanObjectCollection m_simanObjects;
        private readonly StatusExpressionList m_statusExpressions = new StatusExpressionList();

        internal VisualizationObject(Model model)
        {
            m_model = model;
            m_simanObjects = new SimanObjectCollection(model);
        }

        // The filters select which kinds of model objects the application feeds out during a run; the stand-in
        // feeds only the status expressions and keeps the settings.
        public bool FilterMmfConveyors { get; set; }
        public bool FilterMmfEntities { get; set; }
        public bool FilterMmfInternalStatusExpressions { get; set; }
        public bool FilterMmfQueues { get; set; }
        public bool FilterMmfResources { get; set; }
        public bool FilterMmfRoutes { get; set; }
        public bool FilterMmfStatusExpressions { get; set; }
        public bool FilterMmfStorages { get; set; }
        public bool FilterMmfTransporters { get; set; }

        /// <summary>The model the application is running, or null.</summary>
        public IModel RunningModel
        {
            get { return ArenaObject.Instance.RunningModel; }
        }

        public SimanObjectCollection SimanObjects
        {
            get { return m_simanObjects; }
        }

        public IStatusExpressions StatusExpressions
        {
            get { return m_statusExpressions; }
        }

        internal List<string> RegisteredStatusExpressions
        {
            get { return m_statusExpressions; }
        }

        /// <summary>The IDs of the objects of an object space.</summary>
        public string[] GetSimanObjects(int space)
        {
            return m_model.Definition.GetObjectNames(space).ToArray();
        }

        /// <summary>object[] of string[] rows: the ID of each object of the space, then one XML fragment per property.</summary>
        public object GetSimanObjectsByNames(int space, string[] properties)
        {
            return m_model.Definition.GetObjectRows(space, properties);
        }

        /// <summary>For each entry object[] {int space, string[] properties}, the rows of GetSimanObjectsByNames.</summary>
        public object GetAllSimanObjects(object[] lists)
        {
            object[] result = new object[lists.Length];
            for (int i = 0; i < lists.Length; i++)
            {
                object[] list = (object[])lists[i];
                result[i] = GetSimanObjectsByNames((int)list[0], (string[])list[1]);
            }
            return result;
        }

        /// <summary>object[] of object[4] {element type, name, data type, dimensions}.</summary>
        public object GetElements()
        {
            return m_model.Definition.GetElements();
        }

        /// <summary>object[] of object[3] {module definition, string[] instances, {prompts, expressions}}.</summary>
        public object GetModuleDefinitionsCustomExpressions()
        {
            return m_model.Definition.GetModuleDefinitions();
        }

        /// <summary>object[] of object[3] {list number, sub-list, item}; the model file holds no lookups.</summary>
        public object GetModuleLookups()
        {
            return new object[0];
        }

        private sealed class StatusExpressionList : List<string>, IStatusExpressions
        {
            void IStatusExpressions.AddRange(string[] expressions)
            {
                AddRange(expressions);
            }
        }
    }
}
