// Stand-in for the host framework's application states (ELDENIA.ADK.UI.States): the values the state service
// publishes to its subscribers, the rule base of state rules, and the states the plug-in sends and reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
    /// <summary>Base of every state; a state's name is its class name.</summary>
    public abstract class StateBase
    {
        /// <summary>The object whose own subscriptions are not called back with this state.</summary>
        public object IgnoredSender { get; private set; }

        public void IgnoreSender(object sender)
        {
            IgnoredSender = sender;
        }
    }

    /// <summary>A state holding one flag.</summary>
    public abstract class StateBoolean : StateBase
    {
        protected StateBoolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }
    }

    /// <summary>What a state rule tells the state service.</summary>
    public enum RuleResult
    {
        /// <summary>Set the state now, without the remaining rules.</summary>
        ApplyState,

        /// <summary>Go on with the next rule.</summary>
        Continue,

        /// <summary>Do not set the state.</summary>
        Abort
    }

    /// <summary>Base of state rules; the host builds them with (packageId, priority).</summary>
    public abstract class StateRuleBase
    {
        protected StateRuleBase(string packageId, int priority)
        {
            PackageId = packageId;
            Priority = priority;
        }

        public string PackageId { get; private set; }

        public int Priority { get; private set; }

        /// <summary>Runs before (rule) or after (post rule) the state is set; may replace it.</summary>
        public abstract RuleResult Apply(ref StateBase newState);
    }

    /// <summary>A document object (through its business class) was modified.</summary>
    public class DataAccess_ObjectModified : StateBase
    {
        public DataAccess_ObjectModified(BCBase value)
            : this(value, ModificationType.Modify)
        {
        }

        public DataAccess_ObjectModified(BCBase value, ModificationType type)
        {
            Value = value;
            ModificationType = type;
        }

        public BCBase Value { get; private set; }

        public ModificationType ModificationType { get; private set; }

        /// <summary>Name of the changed property, when one property changed.</summary>
        public string ChangedProperty { get; set; }
    }

    /// <summary>A document was opened (true) or is being closed (false); a rule may abort the close.</summary>
    public class DataAccess_DocumentOpened : StateBoolean
    {
        public DataAccess_DocumentOpened(bool value)
            : base(value)
        {
        }
    }

    /// <summary>A document was loaded (true) or unloaded (false); the explorers rebuild their trees.</summary>
    public class DataAccess_DocumentLoaded : StateBoolean
    {
        public DataAccess_DocumentLoaded(bool value)
            : base(value)
        {
        }
    }

    /// <summary>The document became dirty (true) or was saved (false).</summary>
    public class DataAccess_Dirty : StateBoolean
    {
        public DataAccess_Dirty(bool value)
            : base(value)
        {
        }
    }

    /// <summary>Asks every window to refresh its content.</summary>
    public class Application_Refresh : StateBase
    {
    }

    /// <summary>The object selected in an explorer or editor.</summary>
    public class Application_CurrentObject : StateBase
    {
        /// <summary>No object selected.</summary>
        public static readonly Application_CurrentObject None = new Application_CurrentObject(null, null);

        public Application_CurrentObject(BCBase value, object sender)
        {
            Value = value;
            Sender = sender;
        }

        public BCBase Value { get; private set; }

        /// <summary>The window that selected the object.</summary>
        public object Sender { get; private set; }
    }

    /// <summary>A package mode ("Edit", "Simulate").</summary>
    public class PackageMode
    {
        public PackageMode(string id, bool isDefault)
        {
            Id = id;
            Default = isDefault;
        }

        public string Id { get; private set; }

        /// <summary>True for the default (editing) mode.</summary>
        public bool Default { get; private set; }
    }

    /// <summary>The package mode changed.</summary>
    public class Application_PackageMode : StateBase
    {
        public Application_PackageMode(PackageMode mode)
        {
            Mode = mode;
        }

        public PackageMode Mode { get; private set; }
    }

    /// <summary>Menu items (by path, e.g. "File/Open") disabled whatever their conditions say.</summary>
    public class Application_DisabledMenuItems : StateBase
    {
        private Application_DisabledMenuItems(string[] menuPaths)
        {
            MenuPaths = menuPaths;
        }

        public string[] MenuPaths { get; private set; }

        public static void Set(params string[] menuPaths)
        {
            CStateServiceProvider.Instance.SetState(new Application_DisabledMenuItems(menuPaths));
        }

        public static void Reset()
        {
            CStateServiceProvider.Instance.SetState(new Application_DisabledMenuItems(new string[0]));
        }
    }

    /// <summary>Asks the host to recompute its toolbar's enabled states.</summary>
    public class DisableToolbarItem_EditorWndChg : StateBase
    {
    }

    /// <summary>What happened to an editor window.</summary>
    public enum EditorChangeAction
    {
        Activated,
        Deactivated
    }

    /// <summary>An editor window was activated or deactivated (closed).</summary>
    public class EditorWindows_LastEditorChange : StateBase
    {
        public EditorWindows_LastEditorChange(EditorChangeAction action, BCBase data)
        {
            Action = action;
            Data = data;
        }

        public EditorChangeAction Action { get; private set; }

        /// <summary>The business class the editor edits.</summary>
        public BCBase Data { get; private set; }
    }

    /// <summary>Asks for the deletion of the optimization node with the given ID (optimizer import).</summary>
    public class DeleteDocumentOptNode : StateBase
    {
        public DeleteDocumentOptNode(string optNodeId)
        {
            OptNodeId = optNodeId;
        }

        public string OptNodeId { get; private set; }
    }

    /// <summary>An optimization node was copied (optimizer import).</summary>
    public class StateNodeOpt : StateBase
    {
        public StateNodeOpt(string sourceId, string newId, List<BCExplorerBase> nodes, bool expand, bool select)
        {
            SourceId = sourceId;
            NewId = newId;
            Nodes = nodes;
            Expand = expand;
            Select = select;
        }

        public string SourceId { get; private set; }

        public string NewId { get; private set; }

        public List<BCExplorerBase> Nodes { get; private set; }

        public bool Expand { get; private set; }

        public bool Select { get; private set; }
    }

    /// <summary>A culture with a display text that is unique among all cultures; sorts by that text.</summary>
    public class CultureUniqueItem : IComparable
    {
        public CultureUniqueItem(CultureInfo info)
        {
            Info = info;
        }

        public CultureInfo Info { get; private set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Info.Name) ? Info.DisplayName : string.Format("{0} ({1})", Info.DisplayName, Info.Name);
        }

        public int CompareTo(object obj)
        {
            return string.Compare(ToString(), obj == null ? null : obj.ToString(), StringComparison.CurrentCulture);
        }
    }
}
