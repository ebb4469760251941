// Stand-in for the host framework's navigation (ELDENIA.ADK.UI.Navigation): paths of segments that lead from a
// service to an object (task-list items use them), and the root service that dispatches them.
using System;
using System.Collections.Generic;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Navigation
{
    /// <summary>Kind of a navigation attribute.</summary>
    public enum NavigationAttributeType
    {
        ObjectID,
        InnerListIndex,
        PropertyID,
        Area,
        PropertyGridMemberName
    }

    /// <summary>What happens when navigation fails.</summary>
    public enum NavigationFailureRule
    {
        ShowError,
        ThrowException
    }

    /// <summary>Order in which services are asked.</summary>
    public enum NavigationServicePriority
    {
        High,
        Low,
        Panel2,
        Custom
    }

    /// <summary>A service that can navigate to its objects.</summary>
    public interface INavigationService
    {
        string ID { get; }

        INavigationService ParentService { get; }

        NavigationServicePriority Priority { get; }

        /// <summary>Navigates along the path from the current segment on; true on success.</summary>
        bool NavigateObject(NavigationInfo navigationInfo);

        NavigationInfo CreateNavigationInfo(object targetObject);
    }

    /// <summary>A typed value of a navigation segment.</summary>
    public class NavigationAttribute
    {
        public NavigationAttribute(NavigationAttributeType type, string value)
        {
            Type = type;
            Value = value;
        }

        public NavigationAttributeType Type { get; private set; }

        public string Value { get; private set; }
    }

    /// <summary>The attributes of a segment, by type.</summary>
    public class NavigationAttributes
    {
        private readonly NavigationAttribute[] m_items;

        internal NavigationAttributes(NavigationAttribute[] items)
        {
            m_items = items ?? new NavigationAttribute[0];
        }

        /// <summary>The attribute of that type, or null.</summary>
        public NavigationAttribute this[NavigationAttributeType type]
        {
            get { return Array.Find(m_items, a => a.Type == type); }
        }

        public bool Contains(NavigationAttributeType type)
        {
            return this[type] != null;
        }
    }

    /// <summary>One step of a navigation path: the service that handles it and its attributes.</summary>
    public class NavigationSegment
    {
        public NavigationSegment(string serviceId)
            : this(serviceId, null)
        {
        }

        public NavigationSegment(string serviceId, NavigationAttribute[] attributes)
        {
            ServiceID = serviceId;
            NavigationAttributes = new NavigationAttributes(attributes);
        }

        /// <summary>ID of the service (or tool window) that handles the segment; null to let the previous one go on.</summary>
        public string ServiceID { get; private set; }

        public NavigationAttributes NavigationAttributes { get; private set; }
    }

    /// <summary>The current segment of a navigation, as a service reads it.</summary>
    public class NavigationPath
    {
        private readonly NavigationSegment m_segment;

        internal NavigationPath(NavigationSegment segment)
        {
            m_segment = segment;
        }

        public string ServiceID
        {
            get { return m_segment.ServiceID; }
        }

        /// <summary>The segment's ObjectID (or PropertyID) value.</summary>
        public string DataObjectID
        {
            get
            {
                NavigationAttribute attribute = m_segment.NavigationAttributes[NavigationAttributeType.ObjectID]
                    ?? m_segment.NavigationAttributes[NavigationAttributeType.PropertyID];
                return attribute == null ? null : attribute.Value;
            }
        }

        public NavigationAttributes NavigationAttributes
        {
            get { return m_segment.NavigationAttributes; }
        }
    }

    /// <summary>A path of segments to an object, walked segment by segment.</summary>
    public class NavigationInfo
    {
        private readonly List<NavigationSegment> m_segments;
        private int m_current;

        public NavigationInfo(NavigationSegment[] segments)
            : this(segments, NavigationFailureRule.ShowError)
        {
        }

        public NavigationInfo(NavigationSegment[] segments, NavigationFailureRule failureRule)
        {
            m_segments = new List<NavigationSegment>(segments);
            FailureRule = failureRule;
        }

        public NavigationInfo(NavigationSegment segment, NavigationFailureRule failureRule)
            : this(new[] { segment }, failureRule)
        {
        }

        public NavigationFailureRule FailureRule { get; private set; }

        /// <summary>The current segment.</summary>
        public NavigationPath NavigationPath
        {
            get { return new NavigationPath(m_segments[m_current]); }
        }

        /// <summary>Moves to the next segment; false when the current one is the last.</summary>
        public bool MoveToNextSegment()
        {
            if (m_current >= m_segments.Count - 1)
            {
                return false;
            }
            m_current++;
            return true;
        }

        /// <summary>Starts again at the first segment.</summary>
        public void Reset()
        {
            m_current = 0;
        }
    }

    /// <summary>The root navigation service: hands a path to the service its first segment names.</summary>
    public class NavigationServiceProvider : INavigationService
    {
        private static NavigationServiceProvider s_instance;

        private NavigationServiceProvider()
        {
        }

        public static NavigationServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new NavigationServiceProvider()); }
        }

        public string ID
        {
            get { return typeof(NavigationServiceProvider).Name; }
        }

        public INavigationService ParentService
        {
            get { return null; }
        }

        public NavigationServicePriority Priority
        {
            get { return NavigationServicePriority.Low; }
        }

        /// <summary>
        /// Finds the service named by the first segment (host editor and tool-window services, or a plug-in service)
        /// and lets it navigate; on failure reports or throws as the path's failure rule says.
        /// </summary>
        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            navigationInfo.Reset();
            string serviceId = navigationInfo.NavigationPath.ServiceID;
            INavigationService service = FindService(serviceId);
            bool done = service != null && service.NavigateObject(navigationInfo);
            if (!done)
            {
                string message = string.Format("The object could not be found ({0}).", serviceId);
                if (navigationInfo.FailureRule == NavigationFailureRule.ThrowException)
                {
                    throw new InvalidOperationException(message);
                }
                CReports.ReportInfo(message);
            }
            return done;
        }

        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            return EditorWindowsServiceProvider.Instance.CreateNavigationInfo(targetObject);
        }

        private static INavigationService FindService(string serviceId)
        {
            INavigationService[] hostServices = { EditorWindowsServiceProvider.Instance, ToolWindowsServiceProvider.Instance };
            foreach (INavigationService service in hostServices)
            {
                if (service.ID == serviceId)
                {
                    return service;
                }
            }
            return CServiceManager.Instance.Services.FindByName(serviceId) as INavigationService;
        }
    }
}
