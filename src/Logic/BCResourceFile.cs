/*
 * Wraps a ResourceFile graphic resource as an explorer business class. It picks the node's icon
 * and text color from the file's type and load state, decides whether the file may be deleted, and
 * packs it into a DataItem for drag-and-drop. Deletion is blocked while the file is an application
 * resource or is referenced by a dashboard of the document root visualization.
 * CreateTempObjectFromXml rebuilds a ResourceFile XML template from a transferred DataItem, adds
 * it to a library and raises an ObjectAdded state. AddFileToLibrary copies a library resource's
 * stream and dependencies into a resource file, adding a "(n)"-suffixed file when an existing one
 * differs in length.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.TextLib;
using ELDENIA.Arena3D.Design;
using ELDENIA.DataStore.Engine;
using ELDENIA.ADK.UI.States;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Collections;

namespace ELDENIA.Arena.Logic
{
  /// <summary>
  /// Business class for data class 'ResourceFile'.
  /// </summary>
  [BusinessClass(BCResourceFile.FULL_CLASS_NAME)]
  public class BCResourceFile : BCExplorerBase, IDataSourceItem
  {
    public new ResourceFile Data
    {
      get
      {
        return (ResourceFile)base.Data;
      }
    }

    /// <summary>
    /// Passed to the BusinessClass attribute above, so this class is registered for that data class
    /// name.
    /// </summary>
    public const string FULL_CLASS_NAME = "ELDENIA.Arena3D.Design.ResourceFile";
    public const string DATA_CLASS = "ResourceFile";

    public const string ICON_BITMAP = "bitmapg";
    public const string ICON_MESH = "meshfile";

    /// <summary>
    /// Wraps the object in a DataMemberInfo and chains to the other constructor.
    /// </summary>
    public BCResourceFile(ResourceFile obj)
      : this(new DataMemberInfo(obj))
    {
    }

    public BCResourceFile(DataMemberInfo data)
      : base(data)
    {
    }

    /// <summary>
    /// Resource files are leaves in the explorer; null means the node has no children.
    /// </summary>
    public override BCExplorerBase[] GetChildren()
    {
      return null;
    }

    public override string ExplorerID
    {
      get
      {
        return "DocumentExplorerToolWindow";
      }
    }

    /// <summary>
    /// CAD maps to "meshfile", BMP to "bitmapg", and any other type to "empty".
    /// </summary>
    public override string IconKey
    {
      get
      {
        string key;
        switch (Data.Type)
        {
          case ResourceType.CAD:
            key = ICON_MESH;
            break;
          case ResourceType.BMP:
            key = ICON_BITMAP;
            break;
          default:
            key = "empty";
            break;
        }

        return key;
      }
    }

    /// <summary>
    /// Checked in order: application resource, used according to the data, then referenced by a
    /// dashboard (IsUsed). With verbose set, a warning box is shown before returning false;
    /// otherwise the base rules decide.
    /// </summary>
    public override bool DeleteValidation(bool verbose = true)
    {
      if (Data.IsApplicationResource || Data.IsUsed || IsUsed)
      {
        if (verbose)
        {
          CReports.ReportInfo(STextLib_Arena.Error_FileIsUsed_Delete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        return false;
      }

      return base.DeleteValidation(verbose);
    }


    /// <summary>
    /// Tries Remove once; on any exception it clears ResourceStream and retries, reporting only the
    /// second failure. The business class is deactivated whether or not removal succeeded, so
    /// callers must rely on the return value.
    /// </summary>
    public override bool Delete(DeleteInfo info)
    {
      bool removed = false;
      try
      {
        Data.Remove();
        removed = true;
      }
      catch
      {
      }

      if (!removed) // may fail when the file's stream is null
      {
        try
        {
          Data.ResourceStream = null;
          Data.Remove();
          removed = true;
        }
        catch (Exception ex)
        {
          CReports.ReportError(ex);
        }
      }

      if (removed) // RC5.5 trick to prevent the Explorer tree from collapsing after ObjectModification is fired.
      {
        // Copies the notification array into a list, appends this object and writes the array
        // back, so existing entries are kept alongside the deleted item.
        List<BCObjectBase> list = new List<BCObjectBase>(info.DeleteNotificationList);
        list.Add(this); // add the BC that willbe deleted in Xml but is still accessible as this is delete notification    
        info.DeleteNotificationList = list.ToArray();
      }

      Status = BusinessClassStatus.Deactivated;
      return removed;
    }


    public override bool IsDeleteEnabled
    {
      get
      {
        return base.IsStatusValid && IsEditable;
      }
    }

    /// <summary>
    /// Uses an "as" cast, so an owner that is not an IMember yields null.
    /// </summary>
    public override IMember ParentData
    {
      get
      {
        return Data.Owner as IMember;
      }
    }

    /// <summary>
    /// True only when the document edit mode maps to Edit, the simulation is stopped and
    /// Edgtr.Inst.Niedu holds; all three are required. Virtual, so subclasses can change the rule.
    /// </summary>
    protected virtual bool IsEditable
    {
      get
      {
        return GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode) == EditMode.Edit
                  && ArenaServiceProvider.Instance.IsSimulationStopped()
                                && Edgtr.Inst.Niedu;//RC5.0
      }
    }

    public override string HelpTopic
    {
      get
      {
        return "Graphic_Files.htm";
      }
    }

    /// <summary>
    /// Skipped entirely when the library has no graphic resources. Otherwise it builds a
    /// BCDashboard for every dashboard on each call and compares this file's name against each
    /// dashboard's used graphic files. The cast assumes the document root is a BCVisualization and
    /// throws otherwise.
    /// </summary>
    private bool IsUsed
    {
      get
      {
        BCVisualization vis = (BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot;
        if (vis.Data.Library.GraphicResources.Count > 0)
        {
          string fileName = Data.Name;
          foreach (Dashboard dash in (SerializableCollection)vis.Data.Dashboards)
          {
            BCDashboard bcDash = new BCDashboard(dash);
            string[] usedGraphicFiles = bcDash.GetUsedGraphicFiles();
            if (usedGraphicFiles != null && usedGraphicFiles.Length > 0)
            {
              for (int i = 0; i < usedGraphicFiles.Length; i++)
              {
                // Ignores case, so "Hole.RSM" matches "hole.rsm".
                if (string.Compare(fileName, usedGraphicFiles[i], true) == 0)
                  return true;
              }
            }
          }
        }

        return false;
      }
    }

    /// <summary>
    /// a special coloring for CAD resources that failed to load in a 32bit process.
    /// </summary>
    public override Color ForeColor
    {
      get
      {
        // Same condition that disables dragging in GetSourceEffects.
        if (!Environment.Is64BitProcess && Data.Type == ResourceType.CAD && Data.ExistLoadError)
        {
          return Color.Gray;
        }

        return base.ForeColor;
      }
    }

    #region IDataSourceItem Members

    /// <summary>
    /// DataID carries the resource ID and Data carries the transfer string; CreateTempObjectFromXml
    /// finds items by that DataID and parses their Data.
    /// </summary>
    public DataItem CreateDataItem()
    {
      DataItem dataItem = ELDENIA.ADK.UI.DtoHelper.CreateDataItem(this);

      dataItem.DataType = DataItemType.Custom;

      dataItem.DataID = Data.ID;
      dataItem.Data = Data.CreateXferString();

      dataItem.Tags = new SortedList();
      dataItem.Tags.Add("Name", Data.Name);

      return dataItem;
    }

    #endregion

    #region Drag and drop

    public DragDropEffects GetSourceEffects()
    {
      // CAD files that failed to load in a 32-bit process cannot be dragged; every other file is
      // offered for copy.
      if (!Environment.Is64BitProcess && Data.Type == ResourceType.CAD && Data.ExistLoadError)
      {
        return DragDropEffects.None;
      }

      return DragDropEffects.Copy;
    }

    #endregion
    
    /// <summary>
    /// Finds the item whose DataID equals resId and reformats its XML through ReadXml. It then adds
    /// the result to the library as a template and sets an ObjectAdded DataAccess_ObjectModified
    /// state so views refresh. Any exception from ReadXml is replaced by a generic one, so the
    /// original message is lost.
    /// </summary>
    public static ResourceFile CreateTempObjectFromXml(Library library, string resId, DataItem[] resFiles = null)
    {
      DataItem dataItem = null;

      // Linear search; when IDs repeat, the first match wins.
      foreach (var item in resFiles)
      {
        if (item.DataID.Equals(resId))
        {
          dataItem = item;
          break;
        }
      }

      string inputXml = dataItem.Data.ToString();
      XmlReader reader = XmlReader.Create(new StringReader(inputXml));
      string outputXml = null;
      try
      {
        outputXml = ReadXml(reader);
        reader.Close();
      }
      catch
      {
        throw new Exception("Method failed due to invalid input xml scheme");
      }
      // Create the template
      ResourceFile resFile = library.GraphicResources.AddFromXmlTemplate(outputXml, true);

      // Launch the refresh
      BCBase bcBase = CDataAccessServiceProvider.Instance.CreateBusinessClass(resFile);
      DataAccess_ObjectModified aState = new DataAccess_ObjectModified(bcBase, ModificationType.ObjectAdded);
      CStateServiceProvider.Instance.SetState(aState);
      return resFile;
    }

    /// <summary>
    /// Tokens replaced in the template built by ReadXml; ELEMENT_RESFILE_NODE is the element name
    /// that marks nested dependency entries.
    /// </summary>
    const string ELEMENT_RES_ID = "{ID}";
    const string ELEMENT_RES_IS_APP = "{IsApp}";
    const string ELEMENT_RES_NAME = "{Name}";
    const string ELEMENT_RES_NUMOFFRAMES = "{Num}";
    const string ELEMENT_RES_POLYGON_COUNT = "{PolygonCount}";
    const string ELEMENT_RES_TYPE = "{Type}";
    const string ELEMENT_RES_UNITS = "{Units}";
    const string ELEMENT_RES_DEPS = "{Dependencies}";
    const string ELEMENT_RES_NEV = "{NeverNeedAdd}";
    const string ELEMENT_RESFILE_NODE = "ResourceFile";

    /// <summary>
    /// Reads one ResourceFile element by position and re-emits it in a fixed template. Child
    /// elements must arrive in exactly this order, because names are checked only for nested
    /// dependencies.
    /// </summary>
    private static string ReadXml(XmlReader reader)
    {          
      string _id = null;
      string _isapp = null;
      string _name = null;
      string _Num = null;
      string _polygoncount = null;
      string _type = null;
      string _units = null;
      string _deps = null;
      string _neverneed = null;
      reader.ReadStartElement();
      _id = reader.ReadElementString();
      // The second child element is consumed but its value is not kept or written to the output.
      reader.ReadElementString();
      _isapp = reader.ReadElementString();
      _name = reader.ReadElementString();
      _Num = reader.ReadElementString();
      _polygoncount = reader.ReadElementString();
      _type = reader.ReadElementString();
      _units = reader.ReadElementString();
      // An empty Dependencies element yields an empty string. Otherwise each nested ResourceFile
      // is converted recursively and the results are concatenated; two dependencies give two
      // complete ResourceFile elements inside Dependencies.
      if (reader.IsEmptyElement)
      {
        _deps = reader.ReadElementString();
      }
      else
      {
        reader.ReadStartElement();
        string _dep = null;
        while (reader.IsStartElement(ELEMENT_RESFILE_NODE))
        {
          _dep += ReadXml(reader);
        }
        _deps = _dep;
        reader.ReadEndElement();
      }      
      _neverneed = reader.ReadElementString();
      reader.ReadEndElement();
      // Each token is replaced by the value read. A null value, as when Dependencies has no
      // ResourceFile children, removes the token and leaves an empty element.
      return (
        "<ResourceFile>\r\n        " + 
        "<ID>{ID}</ID>\r\n        " + 
        "<IsApplicationResource>{IsApp}</IsApplicationResource>\r\n        " + 
        "<Name>{Name}</Name>\r\n        " + 
        "<NumberOfFrames>{Num}</NumberOfFrames>\r\n        " + 
        "<PolygonCount>{PolygonCount}</PolygonCount>\r\n        " + 
        "<Type>{Type}</Type>\r\n        " + 
        "<Units>{Units}</Units>\r\n        " + 
        "<Dependencies>{Dependencies}</Dependencies>\r\n        " + 
        "<NeverNeedAddToBrowseList>{NeverNeedAdd}</NeverNeedAddToBrowseList>\r\n      " + 
        "</ResourceFile>")
        .Replace(ELEMENT_RES_ID, _id)
        .Replace(ELEMENT_RES_IS_APP, _isapp)
        .Replace(ELEMENT_RES_NAME, _name)
        .Replace(ELEMENT_RES_NUMOFFRAMES, _Num)
        .Replace(ELEMENT_RES_POLYGON_COUNT, _polygoncount)
        .Replace(ELEMENT_RES_TYPE, _type)
        .Replace(ELEMENT_RES_UNITS, _units)
        .Replace(ELEMENT_RES_DEPS, _deps)
        .Replace(ELEMENT_RES_NEV, _neverneed);
    }

    /// <summary>
    /// Does nothing when libResource is null. Any resulting file that has no stream gets a copy of
    /// the library data plus its dependencies.
    /// </summary>
    public static void AddFileToLibrary(Library library, LibraryResource libResource, ResourceFile resFile)
    {      
      if (libResource != null)
      {                                                               // may happen some file(s) failed to load resource file      
        string libResFileName = Path.GetFileName(libResource.Name).ToLower();

        if (resFile != null)
        {
          try
          { // @RC5.0: check if file exisit in project with a "(x)" naming convention, e.g. hole(1).rsm, only for CAD !?
            // Equal lengths keep the existing file and leave its stream untouched. Example:
            // "Parts/Hole.RSM" becomes "hole.rsm"; if that name and "hole(1).rsm" are taken, i
            // reaches 2 and "hole(2).rsm" is added.
            if (resFile.ResourceStream != null && libResource.Data.Length != resFile.ResourceStream.Length)
            {
              resFile = null;
              string newFileName = libResFileName;
              int i = 0;
              while (!library.IsResourceFileNameUnique(null, newFileName))
              {
                i++;
                newFileName = string.Format("{0}({1}){2}", Path.GetFileNameWithoutExtension(libResFileName), i, Path.GetExtension(libResFileName));
              }
              libResFileName = newFileName;
              resFile = library.GraphicResources.Add(libResFileName, libResource.Type);
            }
          }
          catch // @RC5.0: prevent from the projec crash : CAD file may not exisit in the project, resFile.Stream will be null
          {
            // Clearing the stream routes the file into the copy block below. For CAD files, the
            // frame count, polygon count and units come from the library resource.
            resFile.ResourceStream = null;
            if (libResource.Type == ResourceType.CAD)
            {
              resFile.NumberOfFrames = libResource.NumberOfFrames;
              resFile.PolygonCount = libResource.PolygonCount;
              resFile.Units = libResource.Units;
            }

          }
        }
                                        // allows the project/editor to reconnect the CAD/texture without adding the CAD into the current project
        if (resFile != null && resFile.ResourceStream == null)
        {
          resFile.ResourceStream = new MemoryStream();
          // Rewinds seekable sources so the whole stream is copied even after an earlier read; a
          // non-seekable stream is copied from its current position.
          if (libResource.Data.CanSeek)
          {
            libResource.Data.Position = 0;
          }

          libResource.Data.CopyTo(resFile.ResourceStream); // @RC4.07: hack to prevent Arena from  crash.
          if (libResource.Dependencies.Count > 0)
          {
            ResourceFile subResFile;
            // Each dependency is matched by name and added as BMP when missing. Its stream is
            // replaced with a fresh copy, so any existing dependency content is overwritten.
            foreach (ResourceDependency resDependency in (SerializableCollection)libResource.Dependencies)
            {
              subResFile = resFile.Dependencies.GetByName(resDependency.Name);
              if (subResFile == null)
              {
                subResFile = resFile.Dependencies.Add(resDependency.Name, ResourceType.BMP);
              }

              subResFile.ResourceStream = new MemoryStream();
              if (resDependency.Data.CanSeek)
              {
                resDependency.Data.Position = 0;
              }

              resDependency.Data.CopyTo(subResFile.ResourceStream);
            }
          }
        }
      }
    }
  }

}
