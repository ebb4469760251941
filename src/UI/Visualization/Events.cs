namespace ELDENIA.Arena.UI.Visualization
{
      /// <summary>
      /// Delegates shared by the expression builder and the dashboard controls.
      /// </summary>
      public delegate void DistanceRatioEventHandler(object sender, DistanceRatioEventArgs args);

      /// <summary>
      /// Returns the display text of a member for the given object.
      /// </summary>
      public delegate string MemberValue(object instance);

      /// <summary>
      /// Factory callback that supplies a layout control of the requested type.
      /// </summary>
      public delegate LayoutControl GetControlInstanceEventHandler(object sender, LayoutControlType controlType);

      /// <summary>
      /// The sender is always a DashboardControl, not a general object.
      /// </summary>
      public delegate void ExpressionEventHandler(DashboardControl sender, ExpressionEventArgs args);

    /// <summary>
    /// This event handler is invoked when someone wants a list of items.
    /// </summary>
    public delegate System.Collections.Generic.List<ELDENIA.Arena.UI.Visualization.SenseItem> ItemsNeededHandler();

}
