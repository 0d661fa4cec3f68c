namespace Serf
{
    // <summary>
    // Event types as Records.2.cs (grading screens) names them. The values are the Type column of
    // the Events table, the same codes as c.EVENT_* (src/c.syllabi.cs) and the literals the
    // syllabus and records pages compare with: 5 web portfolio, 8 observational, 9 web query,
    // 13 to 18 question items, 19 exam, 20 strand, 22 submit file, 23 image map, 28 survey,
    // 29 diagnostic, 31 externally scored process.
    // BEGINNINGOFSEGMENT is the class title that starts a syllabus class cluster (2), and
    // DAYOFCLASS the calendar Type of a schoolday (c.CALENDAR_ENTRY_SCHOOLDAY, 1): the two that
    // Records.2.cs pairs to find the date of an event.
    // QUESTIONMATCHING has no syllabus event yet (the "Insert Syllabus Event" menu does not offer
    // it); it takes 34, the next code after the ticket office (33), which the item ranges of
    // Item.7.cs and Syllabus.7.cs (30 to 34) already count as an item.
    // </summary>
    public enum eventType
    {
        DAYOFCLASS = 1,
        BEGINNINGOFSEGMENT = 2,
        WEBLADDER = 5,
        ASSIGNMENT = 8,
        WEBQUERY = 9,
        QUESTIONTRUEFALSE = 13,
        QUESTIONMULTICHOICE = 14,
        QUESTIONFILLINBLANK = 15,
        QUESTIONSHORTANSWER = 16,
        QUESTIONSLIDER = 17,
        QUESTIONESSAY = 18,
        EXAMINATION = 19,
        MODULE = 20,
        SUBMITFILE = 22,
        IMAGEMAP = 23,
        SURVEY = 28,
        DIAGNOSTIC = 29,
        PROCESS = 31,
        QUESTIONMATCHING = 34
    }

    // <summary>
    // Alignment for BeginHtmlTableCell: 1 top or left, 2 middle or center, 3 bottom or right.
    // </summary>
    public enum alignType
    {
        CENTER = 2
    }

    // <summary>
    // Border width for BeginHtmlSizedTable: NONE draws no border (0), EVERYONE a border round
    // every cell (1).
    // </summary>
    public enum borderType
    {
        NONE = 0,
        EVERYONE = 1
    }

    // <summary>
    // Field type for AppendHtmlField. ANYTHING is the hidden field (3, fieldEnum.Hidden) that
    // carries a value of any kind back with the form.
    // </summary>
    public enum fieldType
    {
        ANYTHING = 3
    }
}
