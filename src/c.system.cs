namespace Serf
{
    // <summary>
    // Field type for AppendHtmlField: 1 is a text field, 2 a password field, 3 a hidden field.
    // </summary>
    public enum fieldEnum
    {
        Normal = 1,
        Password = 2,
        Hidden = 3
    }

    // <summary>
    // Column cell padding for BeginHtmlGenericFieldFrame; Paper is the usual generic field frame (7).
    // </summary>
    public enum styleEnum
    {
        Paper = 7
    }

    // <summary>
    // Rows after which AppendHtmlDataReader reprints the column headings (16, as every listing uses).
    // </summary>
    public enum tableEnum
    {
        ResultSet = 16
    }

    // <summary>
    // Row count after which AppendHtmlDataReader restarts the table (4, as every listing uses).
    // </summary>
    public enum tableStyleEnum
    {
        ResultSer = 4
    }
}
