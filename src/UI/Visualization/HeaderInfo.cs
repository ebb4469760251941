namespace ELDENIA.Arena.UI.Visualization

{
    /// <summary>

    /// Provides information about a header.

    /// </summary>

    public class HeaderInfo

    {

        string m_name;

        bool m_delete;



        public HeaderInfo(string name)

        {

            m_name = name;

        }



        public string Name

        {

            get { return m_name; }

        }



        public bool Delete

        {

            get { return m_delete; }

            set { m_delete = value; }

        }

    }



    /// <summary>

    /// Provides information about a row header.

    /// </summary>

    public class RowInfo : HeaderInfo

    {

        public RowInfo(string name) : base(name) { }

    }



    /// <summary>

    /// Provides information about a column header.

    /// </summary>

    public class ColumnInfo : HeaderInfo

    {

        public ColumnInfo(string name) : base(name) { }

    }

}
