/*
 * Creates a complete new course from one submitted jumpstart form, and separately renders a
 * compact-disc setup form. jumpstartAuthor first reads every field from the HttpRequest kept in
 * userHash. It checks that the course key and the syllabus, calendar and roster titles are unused,
 * and creates the instructor as a new user when asked. It then inserts syllabus, calendar, style
 * and roster rows before the course row that links them all by ID. After the course exists it may
 * enroll a student and import syllabus, calendar and style content from a local file or a fetched
 * URL, collecting each outcome as a message line. Finally it stores the new IDs in userHash,
 * refreshes state and style settings, and replaces the response with a results page, while
 * displayCDinfoForm appends a form prefilled from the session's CD value.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.IO;

namespace Serf
{
    public partial class SystemRequest:Utility
    {

        /// <summary>
        /// The whole jumpstart runs in one request. Every failure before the course row exists ends
        /// the method with a single error page built by AppendHtmlTotalFeedbackMessage. Problems
        /// after that point (student, imports) only add lines to the results list, and the method
        /// still finishes. userHash must hold the current request under "HttpRequest". On success
        /// the method rewrites the Syllabus, Calendar, Style, Course and Event entries of userHash.
        /// </summary>
        public void jumpstartAuthor(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //--------------------------------------------------------
            // From the variables in the screen's FORM, extract the
            // instructor information.
            //--------------------------------------------------------

            String Instructor, InstructorTicket, InstructorFirstName, InstructorLastName;
            // Every form value stays a string. Instructor and Student are later spliced into SQL
            // without quotes, so both are checked to be all digits before that happens.
            String Prefix, Suffix, Section, Term, CourseTitle;
            String SyllabusTitle, CalendarTitle, RosterTitle, StyleTitle;
            String SyllabusURL, CalendarURL, StyleURL;
            String Student, StudentTicket, StudentFirstName, StudentLastName;

            // The HttpRequest indexer looks through the query string, form, cookies and server
            // variables in turn, so a name found in none of them yields null rather than an empty
            // string.
            System.Web.HttpRequest clientRequest =
                                  (System.Web.HttpRequest)userHash["HttpRequest"];

            // Instructor carries either the ID of an existing user or "0". The value "0" asks for
            // a new instructor built from the ticket and the two name fields that follow.
            Instructor = clientRequest["Instructor"];
            InstructorTicket = clientRequest["InstructorTicket"];
            InstructorFirstName = clientRequest["InstructorFirstName"];
            InstructorLastName = clientRequest["InstructorLastName"];

            // Prefix, Suffix, Section and Term together form the course key that must not already
            // exist in Courses; CourseTitle is only stored.
            Prefix = clientRequest["Prefix"];
            Suffix = clientRequest["Suffix"];
            Section = clientRequest["Section"];
            Term = clientRequest["Term"];
            CourseTitle = clientRequest["CourseTitle"];

            // Any of these four titles may arrive blank; blank ones are replaced further down by
            // defaults derived from the course key.
            SyllabusTitle = clientRequest["SyllabusTitle"];
            CalendarTitle = clientRequest["CalendarTitle"];
            RosterTitle = clientRequest["RosterTitle"];
            StyleTitle = clientRequest["StyleTitle"];

            // Each URL may name a local file under the web directory or an address to fetch. An
            // empty value skips that import.
            SyllabusURL = clientRequest["SyllabusURL"];
            CalendarURL = clientRequest["CalendarURL"];
            StyleURL = clientRequest["StyleURL"];

            // The student fields mirror the instructor ones: Student holds an existing user ID or
            // "0" for a new student, and the whole student block is optional.
            Student = clientRequest["Student"];
            StudentTicket = clientRequest["StudentTicket"];
            StudentFirstName = clientRequest["StudentFirstName"];
            StudentLastName = clientRequest["StudentLastName"];


            //---------------------------------------------------------------------
            // Error checking on instructor information as posted in the client FORM
            //---------------------------------------------------------------------

            String Message;
            // anInt, aString, anObject and dataReader are scratch slots shared by every query
            // below. Each step assigns them before reading them, so a value left over from one
            // step does not decide the next.
            int anInt, anInt2;
            Object anObject;
            String aString;
            SqlDataReader dataReader;

            //-----------------------------------------------------------------------
            // These variables will be used inside this method to accumulate data
            // to place back onto the client screen as a Serf message.
            //-----------------------------------------------------------------------
            Message = "";
            aString = "";
            anInt = 0;
            anInt2 = 0;
            anObject = null;
            dataReader = null;

            //---------------------------------------------------------------
            // Create a list that will be displayed on the client's browser
            // when this method finishes.
            //---------------------------------------------------------------
            ArrayList messageArrayList = new ArrayList();

            // All five course fields must be non-empty before any database work starts, so a
            // half-filled form touches no table. Example: Prefix "MATH", Suffix "101", Section "",
            // Term "F" stops here with nothing written.
            if (String.Compare(Prefix, "") == 0
                || String.Compare(Suffix, "") == 0
                || String.Compare(Section, "") == 0
                || String.Compare(Term, "") == 0
                || String.Compare(CourseTitle, "") == 0)
            {
                // AppendHtmlTotalFeedbackMessage takes a heading plus four text lines and writes
                // them into the response. Callers pass empty strings for the lines they do not
                // need, as the later error calls show.
                AppendHtmlTotalFeedbackMessage("Jumpstart Error", "The jumpstarter could not create the new course",
                          "because you did not complete the prefix, suffix, section,",
                     "term, and and title fields for the new course.",
                          "Click your browser's Back button to correct the problem.",
                                               userHash, responseBodyArrayList);
                // Returning here leaves userHash and the database exactly as they were before the
                // request.
                return;
            }


            //--------------------------------------------------------------
            // Check created course key to be sure the instructor has not
            // already created it.
            //--------------------------------------------------------------

            Message =
                "select CourseID from Courses where Prefix = '"
                          + ConvertCriticalCharsToHtmlHexCodes(Prefix)
                          + "' and Suffix = '"
                          + ConvertCriticalCharsToHtmlHexCodes(Suffix)
                          + "' and Sect = '"
                          + ConvertCriticalCharsToHtmlHexCodes(Section)
                          + "' and Term = '"
                          + ConvertCriticalCharsToHtmlHexCodes(Term)
                          + "'";

            //------------------------------------------------------------------------
            // Boolean controls if the same personally created ID numbers exists.
            //------------------------------------------------------------------------
            bool IDTaken;

            // IDTaken turns true only if the course-key query returns at least one row.
            IDTaken = false;

            // A null reader is handled like an empty result, so in that case the course key counts
            // as free and creation goes on.
            dataReader = SubmitSqlExecuteReader(Message, true, userHash);
            if (dataReader != null)
            {
                // Only existence matters, so the loop stops at the first row. The reader is closed
                // either way before the next query is submitted.
                while (dataReader.Read())
                {
                    IDTaken = true;
                    break;
                }
                dataReader.Close();
            }

            //------------------------------------------------------------------------
            // There is a duplicate course in the table so the jumpstart tool must
            // inform the instructor that he or she must select a new combination
            // of course prefix, suffix, section, and term.
            //------------------------------------------------------------------------
            if (IDTaken)
            {
                String theCourseName;
                theCourseName = "";
                // Built from the raw form values, not the hex-converted ones. Example: MATH, 101,
                // 2, F gives "The course MATH-101-2-F", which the next argument completes into a
                // sentence.
                theCourseName = "The course " + Prefix + "-" + Suffix + "-" + Section + "-" + Term;
                AppendHtmlTotalFeedbackMessage("Jumpstart Error", theCourseName,
                                               " was not created because it already exists.",
                                                "", "", userHash, responseBodyArrayList);
                return;
            }


            //------------------------------------------------------------------
            // If the Instructor hash variable equals 0 then a new instructor
            // must be created.
            //------------------------------------------------------------------

            if (String.Compare(Instructor, "0") == 0)
            {

                // Reached only when Instructor is "0". A new instructor needs a ticket and both
                // names; if any is missing, nothing has been written yet and the method stops.
                if (String.Compare(InstructorTicket, "") == 0
                    || String.Compare(InstructorFirstName, "") == 0
                    || String.Compare(InstructorLastName, "") == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The jumpstarter could not create the new instructor",
                        "because you did not complete the first name, last name,",
                        "and ticket fields for the new instructor.",
                        "Click your browser's Back button to correct the problem.",
                                                   userHash, responseBodyArrayList);
                    return;
                }

                //
                // Check against current database of existing ticketIds to enforce
                // uniqueness by seeing if the ticket received from the client
                // browser screen already exists in the Users table.
                //

                //------------------------------------------------------------------------
                // Boolean controls if the same personally created ID numbers exists.
                //------------------------------------------------------------------------

                bool aBool;

                // aBool records whether any Users row already carries the submitted ticket.
                aBool = false;
                // The query selects several columns, but only the presence of a row decides the
                // outcome. A ticket that is already taken cannot be given to the new instructor.
                Message = "select UserID, SerfName, FirstName, UserType from Users where ";
                Message = Message + "Ticket = '"
                                  + ConvertCriticalCharsToHtmlHexCodes(InstructorTicket) + "'";

                // anInt and aString are cleared so that values from the course-key step cannot
                // carry into this lookup.
                anInt = 0;
                aString = "";
                dataReader = SubmitSqlExecuteReader(Message, true, userHash);
                if (dataReader != null)
                {
                    if (dataReader.Read())
                    {
                        // These casts expect UserID to come back as an int and UserType as a
                        // smallint (short in C#). Any other boxed type makes the cast throw
                        // InvalidCastException.
                        anInt = (int)dataReader["UserID"];
                        aString = (String)dataReader["SerfName"];
                        if (aString != null)
                        {
                            aString = aString.Trim();
                        }
                        else
                        {
                            aString = "";
                        }

                        // Text in Users is written through ConvertCriticalCharsToHtmlHexCodes, so
                        // a name read back is passed through ConvertHtmlHexCodesToChars before it
                        // is used.
                        aString = ConvertHtmlHexCodesToChars(aString, false);
                        anInt2 = (short)dataReader["UserType"];

                        aBool = true;
                    }
                    dataReader.Close();
                }

                //------------------------------------------------
                // If a user is identified, abort the page refresh
                // because the Web ticket already exists.
                //------------------------------------------------
                if (aBool)
                {
                    // The message shows the submitted ticket decoded with
                    // ConvertHtmlHexCodesToChars. The method returns before any user ID is
                    // reserved, so the Users table is untouched.
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The new instructor could not be created because the token",
                                        ConvertHtmlHexCodesToChars(InstructorTicket,false),
                                        "has already been assigned to another user.",
                                        "Every Serf token must be unique." +
                                        "<br><br>Click your browser's Back " +
                                        "button to try again.",
                                        userHash, responseBodyArrayList);
                    return;
                }


                //
                // Continue to generate the new user ID
                //

                int newID;
                // GetIdentityForColumnInTable supplies the next UserID and also receives the
                // response list. A result of 0 is taken as failure, and the method returns without
                // writing a message of its own.
                newID = GetIdentityForColumnInTable("Users", "UserID",
                                                       userHash, responseBodyArrayList);
                if (newID == 0) return;

                //---------------------------------------
                // Insert the author as a user
                //---------------------------------------

                Message = "insert into Users values ("
                          + newID
                          + ", '', '', '"
                          + ConvertCriticalCharsToHtmlHexCodes(InstructorFirstName.ToString())
                          + "', '"
                          + ConvertCriticalCharsToHtmlHexCodes(InstructorLastName.ToString())
                          + "', 3, '', '', '"
                          + ConvertCriticalCharsToHtmlHexCodes(InstructorTicket.ToString())
                          + "', 0, 0)";

                // The Users insert lists its values by position: new ID, two empty strings, first
                // and last name, user type 3, two more empty strings, the ticket, then two zeros.
                // A change to the Users columns must be matched here and in the student insert. A
                // nonzero result counts as success.
                anInt = SubmitSQLExecuteNonQuery(Message, userHash);
                if (anInt != 0)
                {
                    // The new ID is read back by ticket instead of being taken from newID. The
                    // ticket was just shown to be unused, so this lookup is expected to find the
                    // row inserted above.
                    Message = "select UserID from Users where ";
                    Message = Message + "Ticket = '" +
                        ConvertCriticalCharsToHtmlHexCodes(InstructorTicket) + "'";

                    aString = "";
                    anInt = 0;
                    anObject = SubmitSqlExecuteScalar(Message, userHash);
                    // A null scalar (no matching row) leaves anInt at 0, which the test below
                    // reports as a retrieval failure.
                    if (anObject != null)
                        anInt = (int)anObject;

                    if (anInt != 0)
                    {
                        // From here on Instructor holds the new ID as text, so the rest of the
                        // method treats new and existing instructors the same way. Example: new
                        // UserID 57 makes Instructor "57".
                        Instructor = "" + anInt;
                    }
                    else
                    {
                        AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                                "The new instructor's userID could not be retrieved",
                                "after the new instructor got created.",
                                "Please report this error to your Serf system staff.",
                                           "", userHash, responseBodyArrayList);
                        return;
                    }
                }
                else
                {
                    // Nothing else has been created yet at this point, so a failed instructor
                    // insert leaves no course parts behind.
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                         "The new instructor could not be created because an SQL error occurred.",
                         "Please report this error to your Serf system staff.",
                                          "", "", userHash, responseBodyArrayList);
                    return;
                }

            } // if (String.Compare(Instructor, "0") == 0)

            //------------------------------------------------------------------
            // The instructor ID goes into SQL statements, so it must be a number.
            //------------------------------------------------------------------
            bool instructorIsNumeric;
            // Instructor must be a non-empty run of the characters '0' to '9'. "57" passes, while
            // null, "", "5 7" and "-3" all stop here. This holds for an existing ID from the form
            // as well as for one created above.
            instructorIsNumeric = (Instructor != null && Instructor.Length > 0);
            for (int digitIndex = 0; instructorIsNumeric && digitIndex < Instructor.Length; digitIndex++)
            {
                if (Instructor[digitIndex] < '0' || Instructor[digitIndex] > '9')
                    instructorIsNumeric = false;
            }
            if (!instructorIsNumeric)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                    "The jumpstarter could not create the new course",
                    "because the instructor could not be identified.",
                    "Click your browser's Back button to correct the problem.",
                    "", userHash, responseBodyArrayList);
                return;
            }


            //------------------------------------------------------------------
            // Jumpstart is complete for the instructor so proceed to create the
            // course, and its components: the syllabus, the calendar, the roster,
            // and the style.
            //------------------------------------------------------------------

            String courseName;
            // courseName joins the four key fields with hyphens; for example MATH, 101, 2, F gives
            // "MATH-101-2-F". It feeds the default component titles and the final feedback.
            courseName = Prefix
                                    + "-"
                                    + Suffix
                                    + "-"
                                    + Section
                                    + "-"
                                    + Term;

            //---------------------------------------------------------
            // If the syllabus, calendar, roster, and style titles are blank,
            // give them a unique title that will indicate to the user
            // which course the syllabus, calendar, roster and style belong to.
            //---------------------------------------------------------

            int courseIndex, syllabusIndex, calendarIndex, styleIndex = -1, rosterIndex;


            // -1 means "no row with this title". The lookups below overwrite it only when a
            // matching title exists, and any other value is reported as a clash.
            syllabusIndex = -1;             // if not changed, deliberate non-validity
            if (String.Compare(SyllabusTitle, "") == 0)
            {
                // Example: with course name "MATH-101-2-F", a blank syllabus title becomes
                // "MATH-101-2-F syllabus". Defaults go through the same uniqueness checks below as
                // titles the user typed.
                SyllabusTitle = courseName + " syllabus";
            }

            calendarIndex = -1;                 // if not changed, deliberate non-validity
            if (String.Compare(CalendarTitle, "") == 0)
            {
                CalendarTitle = courseName + " calendar";
            }


            rosterIndex = -1;                   // if not changed, deliberate non-validity
            if (String.Compare(RosterTitle, "") == 0)
            {
                RosterTitle = courseName + " roster";
            }

            // StyleTitle gets the same kind of default, but no check further down rejects a style
            // title that already exists.
            if (String.Compare(StyleTitle, "") == 0)
            {
                StyleTitle = courseName + " style";
            }



            //----------------------------------------------------------------------
            // Check that each syllabus, calendar, and roster get assigned
            // a unique title so that the edit and delete components can
            // work without error.
            //----------------------------------------------------------------------

            Message = "select SyllabusID from Syllabi where ";
            // Stored titles were written hex-converted, so the candidate is converted the same way
            // before the comparison. Otherwise a stored title containing converted characters
            // could not be matched.
            Message = Message + "Title = '"
                                + ConvertCriticalCharsToHtmlHexCodes(SyllabusTitle)
                                + "'";

            anObject = SubmitSqlExecuteScalar(Message, userHash);
            // A match sets syllabusIndex to the existing row's ID, and the test below turns that
            // into an error. No container exists yet, so returning changes nothing in the database
            // apart from a new instructor user, if one was just created.
            if (anObject != null)
                syllabusIndex = (int)anObject;

            //-----------------------------------------------------------------------
            // The title of the syllabus already exists, tell the user to create a
            // unique title.
            //-----------------------------------------------------------------------
            if (syllabusIndex != -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                    "A syllabus that has the name", SyllabusTitle,
                    "already exists.  You must choose a unique title.",
                    "Press your browser's Back button to correct this problem.",
                                                           userHash, responseBodyArrayList);
                return;
            }

            Message = "select CalendarID from CalendarIndex where ";
            Message = Message + "Title = '"
                                + ConvertCriticalCharsToHtmlHexCodes(CalendarTitle)
                                + "'";

            // Same title lookup as the syllabus, against CalendarIndex. A match stops the
            // jumpstart before any container is inserted.
            anObject = SubmitSqlExecuteScalar(Message, userHash);
            if (anObject != null)
                calendarIndex = (int)anObject;

            //-----------------------------------------------------------------------
            // The title of the calendar already exists, tell the user to create a
            // unique title.
            //-----------------------------------------------------------------------
            if (calendarIndex != -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                    "A calendar that has the name", CalendarTitle,
                    "already exists.  You must choose a unique title.",
                    "Press your browser's Back button to correct this problem.",
                                                           userHash, responseBodyArrayList);
                return;
            }

            Message = "select StyleID from StyleIndex where ";  // it can be blank or non-unique
            Message = Message + "Title = '"
                                + ConvertCriticalCharsToHtmlHexCodes(StyleTitle)
                                + "'";

            // The style lookup fills styleIndex, but no test acts on it. The value is replaced
            // once the style row is created, so a title shared with another style does not stop
            // the jumpstart.
            anObject = SubmitSqlExecuteScalar(Message, userHash);
            if (anObject != null)
                styleIndex = (int)anObject;


            Message = "select RosterID from RosterIndex where ";
            Message = Message + "Title = '"
                                + ConvertCriticalCharsToHtmlHexCodes(RosterTitle)
                                + "'";

            // The roster title is checked last of the four. It is the final point where the method
            // can stop with nothing but a possible new instructor written.
            anObject = SubmitSqlExecuteScalar(Message, userHash);
            if (anObject != null)
                rosterIndex = (int)anObject;

            //-----------------------------------------------------------------------
            // The title of the roster already exists, tell the user to create a
            // unique title.
            //-----------------------------------------------------------------------
            if (rosterIndex != -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                    "A roster that has the name", RosterTitle,
                    "already exists.  You must choose a unique title.",
                    "Press your browser's Back button to correct this problem.",
                                                           userHash, responseBodyArrayList);
                return;
            }

            //------------------------------
            // Create the syllabus container
            //------------------------------
            syllabusIndex = GetIdentityForColumnInTable("Syllabi", "SyllabusID",
                                                           userHash, responseBodyArrayList);
            // Containers are created in the order syllabus, calendar, style, roster. Each gets an
            // ID from GetIdentityForColumnInTable and the instructor as owner. A failure in any of
            // them returns at once and leaves the containers created before it in place.
            if (syllabusIndex == 0) return;

            // Syllabi rows are (ID, owner user ID, title). Instructor goes in unquoted as a
            // number, which the digit check above guarantees.
            Message = "insert into Syllabi values ("
                            + syllabusIndex
                            + ", " + Instructor +
                            ", '"
                            + ConvertCriticalCharsToHtmlHexCodes(SyllabusTitle.ToString())
                            + "'"
                            + ")";
            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
            if (anInt != 0)
            {
                // The reserved ID is dropped and re-read by title, so the value later linked to
                // the course is the one the table actually holds. -1 again means "not found".
                syllabusIndex = -1;
                Message = "select SyllabusID from Syllabi where ";
                Message = Message + "Title = '" +
                      ConvertCriticalCharsToHtmlHexCodes(SyllabusTitle) + "'";

                anObject = SubmitSqlExecuteScalar(Message, userHash);
                if (anObject != null)
                    syllabusIndex = (int)anObject;

                // The title was checked as unused before the insert, so a miss here means the
                // insert reported success but no row with that title could be read.
                if (syllabusIndex == -1)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The new syllabus could not be identified",
                        "after the new syllabus got created.",
                        "Please report this error to your Serf system staff.",
                        "", userHash, responseBodyArrayList);
                    return;
                }
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The new syllabus could not be created.",
                        "Please report this error to your Serf system staff.",
                        "", "", userHash, responseBodyArrayList);
                return;

            }

            //------------------------------
            // Create the calendar container
            //------------------------------
            calendarIndex = GetIdentityForColumnInTable("CalendarIndex", "CalendarID",
                                                           userHash, responseBodyArrayList);
            if (calendarIndex == 0) return;

            // CalendarIndex rows use the same (ID, owner, title) layout as Syllabi. Failures
            // return and leave the syllabus just created in place.
            Message = "insert into CalendarIndex values ("
                            + calendarIndex
                            + ", " + Instructor + ", '"
                            + ConvertCriticalCharsToHtmlHexCodes(CalendarTitle.ToString())
                            + "'"
                            + ")";
            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
            if (anInt != 0)
            {
                calendarIndex = -1;
                Message = "select CalendarID from CalendarIndex where ";
                Message = Message + "Title = '"
                                  + ConvertCriticalCharsToHtmlHexCodes(CalendarTitle)
                                  + "'";

                anObject = SubmitSqlExecuteScalar(Message, userHash);
                if (anObject != null)
                    calendarIndex = (int)anObject;

                if (calendarIndex == -1)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The new calendar could not be identified",
                        "after the new calendar got created.",
                        "Please report this error to your Serf system staff.",
                        "", userHash, responseBodyArrayList);
                    return;
                }
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                		"The new calendar could not be created.",
                        "Please report this error to your Serf system staff.",
                                            "", "", userHash, responseBodyArrayList);
                return;

            }



            //--------------------------
            // Create the style container
            //--------------------------
            styleIndex = GetIdentityForColumnInTable("StyleIndex", "StyleID",
                                                        userHash, responseBodyArrayList);
            if (styleIndex == 0) return;

            // StyleIndex follows the same three-value layout. A failed style insert leaves the
            // syllabus and calendar already created.
            Message = "insert into StyleIndex values ("
                          + styleIndex
                          + ", " + Instructor + ", '"
                          + ConvertCriticalCharsToHtmlHexCodes(StyleTitle.ToString())
                          + "'"
                          + ")";
            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
            if (anInt != 0)
            {
                styleIndex = -1;
                Message = "select StyleID from StyleIndex where ";
                Message = Message + "Title = '"
                                  + ConvertCriticalCharsToHtmlHexCodes(StyleTitle)
                                  + "'";

                anObject = SubmitSqlExecuteScalar(Message, userHash);
                if (anObject != null)
                    styleIndex = (int)anObject;

                if (styleIndex == -1)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The new style could not be identified",
                        "after the new style got created.",
                        "Please report this error to your Serf system staff.",
                        "", userHash, responseBodyArrayList);
                    return;
                }
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                						"The new style could not be created.",
                                        "Please report this error to your Serf system staff.",
                                        "", "", userHash, responseBodyArrayList);
                return;

            }


            //------------------------------
            // Create the roster container
            //------------------------------
            rosterIndex = GetIdentityForColumnInTable("RosterIndex", "RosterID",
                                                         userHash, responseBodyArrayList);
            if (rosterIndex == 0) return;

            // RosterIndex also follows the three-value layout. The roster ID read back here is the
            // one the student enrollment below inserts into Rosters.
            Message = "insert into RosterIndex values ("
                            + rosterIndex
                            + ", " + Instructor + ", '"
                            + ConvertCriticalCharsToHtmlHexCodes(RosterTitle.ToString())
                            + "'"
                            + ")";
            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
            if (anInt != 0)
            {
                rosterIndex = -1;
                Message = "select RosterID from RosterIndex where ";
                Message = Message + "Title = '"
                                  + ConvertCriticalCharsToHtmlHexCodes(RosterTitle)
                                  + "'";

                anObject = SubmitSqlExecuteScalar(Message, userHash);
                if (anObject != null)
                    rosterIndex = (int)anObject;

                if (rosterIndex == -1)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                        "The new roster could not be identified",
                        "after the new roster got created.",
                        "Please report this error to your Serf system staff.",
                        "", userHash, responseBodyArrayList);
                    return;
                }
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                						"The new roster could not be created.",
                 						"Please report this error to your Serf system staff.",
                                        "", "", userHash, responseBodyArrayList);
                return;

            }



            //---------------------
            // Create the course
            //---------------------
            courseIndex = 0;
            // The course row is created last because it stores the IDs of all four containers. If
            // this step fails, the containers and any new instructor remain, as the error text
            // tells the user.
            courseIndex = GetIdentityForColumnInTable("Courses", "CourseID",
                                                         userHash, responseBodyArrayList);
            if (courseIndex == 0) return;

            // Courses column order: ID, prefix, suffix, section, term, title, instructor, roster,
            // syllabus, calendar, style, then a trailing 0. The numeric IDs go in unquoted.
            Message = "insert into Courses values ("
                           + courseIndex
                           + ", '"
                           + ConvertCriticalCharsToHtmlHexCodes(Prefix.ToString())
                           + "', '"
                           + ConvertCriticalCharsToHtmlHexCodes(Suffix.ToString())
                           + "', '"
                           + ConvertCriticalCharsToHtmlHexCodes(Section.ToString())
                           + "', '"
                           + ConvertCriticalCharsToHtmlHexCodes(Term.ToString())
                           + "', '"
                           + ConvertCriticalCharsToHtmlHexCodes(CourseTitle.ToString())
                           + "', "
                           + Instructor + ", "
                           + rosterIndex
                           + ", "
                           + syllabusIndex
                           + ", "
                           + calendarIndex
                           + ", "
                           + styleIndex
                           + ", 0"
                           + ")";

            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
            // Here 0 is the failure case, matching the rule used after the earlier inserts that a
            // nonzero result means success.
            if (anInt == 0)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                            "The new course could not be created,",
                            "although its components were created.",
                            "Please report this error to your Serf system staff.",
                            "", userHash, responseBodyArrayList);
                return;
            }

            //------------------------------------------
            // Collect the feedback that tells the user
            // that the new course has been created.
            //------------------------------------------
            aString = "Serf created a new course named "
                                    + courseName + ",";
            // From here on errors no longer end the method. Each outcome, good or bad, becomes one
            // line in messageArrayList, and the whole list is written on the results page at the
            // end. Example: course MATH-101-2-F produces "Serf created a new course named
            // MATH-101-2-F,".
            messageArrayList.Add(aString);
            aString = "with a new syllabus, calendar, style, and roster, all of which";
            messageArrayList.Add(aString);
            // GetUserNameToDisplay receives the numeric instructor ID as text. Its result
            // completes the sentence "belong to the instructor named".
            aString =
           "belong to the instructor named "
                          + GetUserNameToDisplay(Instructor.ToString(),
                                            userHash, responseBodyArrayList);
            messageArrayList.Add(aString);


            //------------------------------------
            // If the optional student information
            // has been supplied, add the student
            // both to Users and the Rosters.
            //------------------------------------

            if ((String.Compare(Student, "0") != 0)
                || (!((String.Compare(StudentTicket, "") == 0)
                     || (String.Compare(StudentFirstName, "") == 0)
                     || (String.Compare(StudentLastName, "") == 0))))
            {

                //------------------------------------------------------------
                // If the student hash variable equals 0 then a new student
                // must be created.
                //------------------------------------------------------------

                if (String.Compare(Student, "0") == 0)
                {
                    //
                    // Check against current database of existing ticketIds to enforce
                    // uniqueness by seeing if the ticket received from the client
                    // browser screen already exists in the Users table.
                    //


                    anInt = 0;

                    // The enclosing test admits two cases: Student names an existing user (any
                    // value other than "0"), or Student is "0" and ticket, first name and last
                    // name are all non-empty. This inner block handles only the second case.
                    bool aBool;

                    aBool = false;
                    // Unlike the instructor path, a ticket already in Users is not an error for a
                    // student. The matching user is reused and enrolled instead of a new Users row
                    // being inserted.
                    Message = "select UserID, SerfName, FirstName, UserType from Users where ";
                    Message = Message + "Ticket = '"
                                      + ConvertCriticalCharsToHtmlHexCodes(StudentTicket) + "'";

                    dataReader = SubmitSqlExecuteReader(Message, true, userHash);
                    if (dataReader != null)
                    {
                        if (dataReader.Read())
                        {
                            anInt = (int)dataReader["UserID"];
                            aString = (String)dataReader["SerfName"];
                            if (aString != null)
                            {
                                aString = aString.Trim();
                            }
                            else
                            {
                                aString = "";
                            }

                            aString = ConvertHtmlHexCodesToChars(aString, false);
                            anInt2 = (short)dataReader["UserType"];

                            aBool = true;
                        }
                        dataReader.Close();
                    }

                    if (aBool == true)
                    {
                        // Example: a ticket already held by UserID 88 makes Student "88", and no
                        // Users row is inserted.
                        Student = "" + anInt;
                    }
                    else
                    {
                        //
                        // Continue to generate the new user ID because the
                        // ticket to be inserted into the Users table is new.
                        //

                        int newID;
                        newID = GetIdentityForColumnInTable("Users", "UserID",
                                                               userHash, responseBodyArrayList);
                        // A failed ID reservation ends the whole method even though the course now
                        // exists. The results page below is then not built, and the lines
                        // collected so far are not shown.
                        if (newID == 0) return;

                        //---------------------------------------
                        // Insert the student as a user
                        //---------------------------------------

                        Message = "insert into Users values ("
                                  + newID
                                  + ", '', '', '"
                                  + ConvertCriticalCharsToHtmlHexCodes(StudentFirstName.ToString())
                                  + "', '"
                                  + ConvertCriticalCharsToHtmlHexCodes(StudentLastName.ToString())
                                  + "', 5, '', '', '"
                                  + ConvertCriticalCharsToHtmlHexCodes(StudentTicket.ToString())
                                  + "', 0, 0)";

                        // The student insert uses the same positional Users layout as the
                        // instructor insert, with user type 5 instead of 3.
                        anInt = SubmitSQLExecuteNonQuery(Message, userHash);
                        if (anInt != 0)
                        {
                            Message = "select UserID from Users where ";
                            Message = Message + "Ticket = '" +
                                ConvertCriticalCharsToHtmlHexCodes(StudentTicket) + "'";

                            anInt = 0;
                            anObject = SubmitSqlExecuteScalar(Message, userHash);

                            if (anObject != null)
                                anInt = (int)anObject;

                            // Failures from here on add message lines and set Student to "". The
                            // roster step below reads "" as "no student", so the course is still
                            // reported as created.
                            if (anInt != 0)
                            {
                                Student = "" + anInt;
                            }
                            else
                            {
                                messageArrayList.Add
                                ("<br>The new student's userID could not be retrieved");
                                messageArrayList.Add
                                ("after the new student got created.");
                                messageArrayList.Add
                                ("Please report this error to your Serf system staff.");
                                Student = "";
                            }
                        }
                        else
                        {
                            messageArrayList.Add
                            ("<br>The new student could not be created because an SQL error occurred.");
                            messageArrayList.Add
                            ("Please report this error to your Serf system staff.");
                            Student = "";
                        }
                    }
                }

                //---------------------------------------
                // The student ID goes into an SQL
                // statement, so it must be a number.
                //---------------------------------------
                if (Student != null)
                {
                    // A Student ID taken straight from the form also goes into the Rosters insert
                    // unquoted, so any non-digit character cancels the enrollment. Example: "88"
                    // passes, while "8x" adds the message and blanks Student. An empty string
                    // passes the loop unchanged and is skipped by the next test.
                    for (int digitIndex = 0; digitIndex < Student.Length; digitIndex++)
                    {
                        if (Student[digitIndex] < '0' || Student[digitIndex] > '9')
                        {
                            messageArrayList.Add
                            ("<br>The student could not be added because the student ID is not a number.");
                            Student = "";
                            break;
                        }
                    }
                }

                // The Rosters insert pairs the roster ID read back above with the student's user
                // ID, both unquoted numbers.
                if (String.Compare(Student, "") != 0)
                {
                    //---------------------
                    // Add the student to
                    // the new course
                    //---------------------
                    Message = "insert into Rosters values ("
                              + rosterIndex
                               + ", " + Student
                               + ")";
                    anInt = SubmitSQLExecuteNonQuery(Message, userHash);
                    if (anInt != 0)
                    {
                        // The confirmation names the student through GetUserNameToDisplay and
                        // takes two message lines, the second completing the sentence.
                        aString =
                        "<br>The student named " +
                        GetUserNameToDisplay(Student.ToString(), userHash, responseBodyArrayList);
                        messageArrayList.Add(aString);
                        messageArrayList.Add(
                                    "was added to the newly created roster.");
                    }
                    else
                    {
                        messageArrayList.Add(
                        "<br>" +
                            "The new student ID could not be added to the newly created roster.");
                        messageArrayList.Add(
                                  "Please report this error to your Serf system staff.");
                    }
                }

            } // if student information was supplied

            // noProblems is reset to true before each of the three import blocks, so a failed
            // syllabus import does not stop the calendar or style import.
            bool noProblems;
            noProblems = true;

            //-------------------------------------------------------------
            // The next three chunks of code read the URL for
            // the calendar, syllabus, and CSS style, or a file of the Serf web folder.
            //-------------------------------------------------------------

            //----------------------------------------------------------------
            // Populate the syllabus
            //----------------------------------------------------------------
            noProblems = true;
            // An empty URL skips the import and leaves the new syllabus empty. The course and its
            // links are already complete either way.
            if (String.Compare(SyllabusURL, "") != 0)
            {
                ArrayList innerArrayList = new ArrayList();
                ImportExport ix = new ImportExport();
                bool result;
                // A value is read as a local file only when the file exists and IsPathInsideFolder
                // places it under c.sSerfWebDirectory. Every other value, including an existing
                // path outside that folder, is fetched with getFileFromSocketIntoArrayList
                // instead.
                if (File.Exists(SyllabusURL) && IsPathInsideFolder(SyllabusURL, c.sSerfWebDirectory))
                {
                    //--------------------------------------
                    // Get the inner HTML from the input file.
                    //--------------------------------------

                    GetFileIntoArrayList(SyllabusURL, innerArrayList);
                }
                else
                {
                    // Get the inner HTML from the URL directly.

                    result = ix.getFileFromSocketIntoArrayList(false,SyllabusURL, innerArrayList,
                                                                             userHash, responseBodyArrayList);
                    // Only the fetch branch can clear noProblems here, because
                    // GetFileIntoArrayList gives the local-file branch no result to test.
                    if (!result)
                    {
                        messageArrayList.Add
                        ("<br>The syllabus import source file did not return any data.");
                        messageArrayList.Add
                        ("It is either empty, or it does not exist.");
                        noProblems = false;
                    }
                }


                if (noProblems)
                {
                    // Convert the received inner HTML and insert the events
                    //      into the Events table.  An empty string means that
                    //      nothing broke during event insertion.

                    String error;
                    // importSyllabusFromArrayListIntoTable reports through a string. Empty means
                    // success; null or any text counts as failure, and any text is shown to the
                    // user.
                    error =
                    ix.importSyllabusFromArrayListIntoTable(syllabusIndex, Instructor, innerArrayList,
                                                                   userHash, responseBodyArrayList);

                    // Both failure branches delete every Events row tagged with the new syllabus
                    // ID, so a partial import leaves the syllabus empty rather than half filled.
                    // The syllabus, course and roster rows themselves remain.
                    if (error == null || error.Length > 0)
                    {
                        if (error != null && error.Length > 0)
                        {
                            messageArrayList.Add
                            ("<br>An error occurred reading the imported syllabus data into the Events table.");
                            messageArrayList.Add
                            ("The import file probably has been corrupted.");
                            messageArrayList.Add(error);

                            //------------------------------------------
                            // It is important to delete all events that
                            // may have been inserted before the error
                            // occurred.
                            //------------------------------------------

                            Message = "delete from Events where SyllabusID = "
                                      + syllabusIndex;
                            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
                            noProblems = false;
                        }
                        else
                        {
                            messageArrayList.Add
                            ("<br>An error occurred reading the imported syllabus data into the Events table.");
                            messageArrayList.Add
                            ("The import file probably has been corrupted.");

                            //------------------------------------------
                            // It is important to delete all events that
                            // may have been inserted before the error
                            // occurred.
                            //------------------------------------------

                            Message = "delete from Events where SyllabusID = "
                                      + syllabusIndex;
                            anInt = SubmitSQLExecuteNonQuery(Message, userHash);
                            noProblems = false;
                        }
                    }
                    else
                    {
                        messageArrayList.Add
                        ("<br>The syllabus URL successfully imported all of its data into the new syllabus.");
                    }

                } // if (noProblems) ...
            }

            //----------------------------------------------------------------
            // Populate the calendar
            //----------------------------------------------------------------
            noProblems = true;
            if (String.Compare(CalendarURL, "") != 0)
            {
                ArrayList innerArrayList = new ArrayList();
                ImportExport ix = new ImportExport();
                bool result;


                // Same local-file-or-fetch rule as the syllabus: an existing file inside the web
                // directory is read directly, and anything else is fetched.
                if (File.Exists(CalendarURL) && IsPathInsideFolder(CalendarURL, c.sSerfWebDirectory))
                {
                    //--------------------------------------
                    // Get the inner HTML from the input file.
                    //--------------------------------------

                    GetFileIntoArrayList(CalendarURL, innerArrayList);
                }
                else
                {
                    // Get the inner HTML from the URL directly.

                    result = ix.getFileFromSocketIntoArrayList(false, CalendarURL, innerArrayList,
                                                                             userHash, responseBodyArrayList);
                    if (!result)
                    {
                        messageArrayList.Add
                        ("<br>The calendar import source file did not return any data.");
                        messageArrayList.Add
                        ("It is either empty, or it does not exist.");
                        noProblems = false;
                    }
                }


                if (noProblems)
                {
                    // The calendar import passes the new calendar ID, the Calendars table and the
                    // collected lines, with the remaining arguments given as null. Success comes
                    // back as true.
                    result =
                    ix.importFromArrayListIntoTable(
                                                           calendarIndex, true, innerArrayList,
                                                    "Calendars", "Calendar", null,
                                                    null, null, null, null, null, null, null, null,
                                                    userHash, responseBodyArrayList);
                    if (result)
                    {
                        messageArrayList.Add
                        ("<br>The calendar URL successfully imported all of its data into the new calendar.");
                    }
                    else
                    {
                        messageArrayList.Add
                        ("<br>An error occurred reading the imported calendar data into the Events table.");
                        messageArrayList.Add
                        ("The import file probably has been corrupted.");


                        //------------------------------------------
                        // It is important to delete all events that
                        // may have been inserted before the error
                        // occurred.
                        //------------------------------------------

                        Message = "delete from Calendars where CalendarID = "
                                  + calendarIndex;
                        // A failed import deletes every Calendars row carrying the new calendar
                        // ID, undoing rows written before the failure. The CalendarIndex row and
                        // the course link stay.
                        anInt = SubmitSQLExecuteNonQuery(Message, userHash);

                        noProblems = false;
                    }
                }
            }


            //----------------------------------------------------------------
            // Populate the style
            //----------------------------------------------------------------
            noProblems = true;
            //
            // Always check if the CSS source file exists locally
            // and if so, process it
            //          - always override the external URL reference
            //
            if (String.Compare(StyleURL, "") != 0)
            {
                ArrayList innerArrayList = new ArrayList();
                ImportExport ix = new ImportExport();
                bool result;


                // The style source follows the same rule: an existing file under the web directory
                // wins, and any other value is fetched.
                if (File.Exists(StyleURL) && IsPathInsideFolder(StyleURL, c.sSerfWebDirectory))
                {
                    //--------------------------------------
                    // Get the inner HTML from the input file.
                    //--------------------------------------

                    GetFileIntoArrayList(StyleURL, innerArrayList);
                }
                else
                {
                    // Get the inner HTML from the URL directly.

                    result = ix.getFileFromSocketIntoArrayList(false, StyleURL, innerArrayList,
                                                                             userHash, responseBodyArrayList);
                    if (!result)
                    {
                        messageArrayList.Add
                        ("<br>The style import source file did not return any data.");
                        messageArrayList.Add
                        ("It is either empty, or it does not exist.");
                        noProblems = false;
                    }
                }



                if (noProblems)
                {
                    // This call differs from the calendar import only in its ID, the false flag
                    // and the Styles/Style names.
                    result = ix.importFromArrayListIntoTable(
                                   styleIndex, false, innerArrayList,
                                   "Styles", "Style", null,
                                   null, null, null, null, null, null, null, null,
                                   userHash, responseBodyArrayList);
                    if (result)
                    {
                        messageArrayList.Add
                        ("<br>The style URL successfully imported all of its data into the new style.");
                    }
                    else
                    {
                        messageArrayList.Add
                        ("<br>An error occurred reading the imported style data into the Styles table.");
                        messageArrayList.Add
                        ("The import file probably has been corrupted.");

                        //------------------------------------------
                        // It is important to delete all styles that
                        // may have been inserted before the error
                        // occurred.
                        //------------------------------------------

                        Message = "delete from Styles where StyleID = "
                                  + styleIndex;
                        // Deleting by StyleID clears partial style rows. The StyleIndex entry and
                        // its link from the course remain.
                        anInt = SubmitSQLExecuteNonQuery(Message, userHash);

                        noProblems = false;
                    }
                }
            } // if the URL specified by the user is not blank

            //------------------------------------------
            // Switch the user into the newly created
            // course and its components.
            //------------------------------------------
            userHash.Remove("Syllabus");
            // Hashtable.Add throws ArgumentException when the key already exists, so each key is
            // removed first; Remove on an absent key does nothing. The IDs are stored boxed as
            // int.
            userHash.Add("Syllabus", syllabusIndex);
            userHash.Remove("Calendar");
            userHash.Add("Calendar", calendarIndex);
            userHash.Remove("Style");
            userHash.Add("Style", styleIndex);
            userHash.Remove("Course");
            userHash.Add("Course", courseIndex);

            int eventIndex;
            eventIndex = 0;
            userHash.Remove("Event");
            // Event is reset to 0 together with the new course IDs, so no event ID from the
            // previous course stays in userHash.
            userHash.Add("Event", eventIndex);

            States stateInfo;
            stateInfo = new States();
            // updateStateInfo runs only after all five keys are replaced, so it sees the new
            // course values rather than the earlier ones.
            stateInfo.updateStateInfo(userHash, responseBodyArrayList);

            // FillHashWithStyleParameters gets the new style ID and userHash in both hash
            // positions. It runs before any HTML below is produced.
            FillHashWithStyleParameters(styleIndex, userHash, userHash);

            //------------------------------------------
            // Show the results page with the collected
            // feedback messages.
            //------------------------------------------
            responseBodyArrayList.Clear();
            // Clear drops anything already placed in the response during this method, so the page
            // starts fresh. It then opens the file and adds the menu bar, banner and heading, in
            // that order.
            BeginHtmlFile(responseBodyArrayList, false, userHash);
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            AppendHtmlHeading("Jumpstart Results", true, false,
                               2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            int messageIndex;
            // Lines are written in the order they were collected: course and instructor first,
            // then the student, then the syllabus, calendar and style import results.
            for (messageIndex = 0; messageIndex < messageArrayList.Count; messageIndex++)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               (String)messageArrayList[messageIndex], true, responseBodyArrayList);
            }
            // This closing line is always added on the success path, whatever happened with the
            // student or the imports.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                           "<br>Serf switched you into the newly created course.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            // The page ends with the option list for the user's type and level, after a small
            // spacer below the message frame.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                       c.bCenteringDueToSidebar,
                                                  responseBodyArrayList);
        }

        /// <summary>
        /// Appends a setup form for the course compact disc to responseBodyArrayList without
        /// clearing it or starting a new HTML file. Drive and volume fields are prefilled from the
        /// "CD" value in userHash.
        /// </summary>
        public void displayCDinfoForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            //-----------------------------------------------
            // Access the session-stored directory string of the
            // compact disc.
            //-----------------------------------------------
            String cdDirectoryString;
            // A one-character value is read as a Windows drive letter; a longer value is read as a
            // Mac volume path. The form prefills whichever field matches that length.
            cdDirectoryString = (String)userHash["CD"];


            //-----------------------------------------------
            // Decide if the table cell padding should be 0 or not
            //-----------------------------------------------
            String cellColor;
            // FillColor1 from userHash becomes the background colour of both tables below.
            cellColor = (String)userHash["FillColor1"];

            String sCellPadding;
            sCellPadding = (String)userHash["ColCellPadding"];
            int cellPadding;
            cellPadding = 0;
            // A missing or empty ColCellPadding leaves the padding at 0. Any other value goes
            // through Convert.ToInt32, which throws FormatException for non-numeric text. Example:
            // "4" gives 4.
            if (sCellPadding != null && sCellPadding.CompareTo("") != 0)
                cellPadding = System.Convert.ToInt32(sCellPadding);


            //------------------------------------------------
            // Start the page.
            //------------------------------------------------
            String theText;
            theText = "";

            // The form posts to Default.aspx with the cdInfo query on the address in
            // c.sMyIPAddress. The fields named below (CDdrive, CDname, MacOSX) are what that
            // request receives.
            BeginHtmlForm("post",true,"http://" + c.sMyIPAddress + "/Default.aspx?cdInfo",
                           responseBodyArrayList);
            // Every visible text comes from GetTranslatedOrDefaultText with a c.TRANS_ key, so the
            // page holds no literal prompts of its own.
            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupHeading, userHash, responseBodyArrayList);
            AppendHtmlHeading(theText, true, false,
                               2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupWindows, userHash, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, theText, false, responseBodyArrayList);
            // The Windows prompt sits in its own one-cell table, sized with the padding and colour
            // read above.
            BeginHtmlSizedTable(true, 1,0, cellPadding, 0, "", cellColor, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            String dbDrive;
            dbDrive = null;
            // Only a one-character value prefills the drive field; otherwise dbDrive stays null
            // when the field is built.
            if (cdDirectoryString.Length == 1)
                dbDrive = cdDirectoryString;

            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupWindowsPrompt, userHash, responseBodyArrayList);
            AppendHtmlField(theText, 1, "CDdrive", dbDrive, 1, 1, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);
            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupMac, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, theText, false, responseBodyArrayList);

            String macCDableName;
            macCDableName = null;
            bool haveOSXbool;
            haveOSXbool = false;
            // "localhost/Volumes/" is exactly 18 characters long, so Substring(18) keeps only the
            // volume name. Example: "localhost/Volumes/CourseDisc" becomes "CourseDisc" with the
            // Mac OS X box checked. "MyDisc" is shown as it is, with the box unchecked.
            if (cdDirectoryString.Length > 1)
            {
                macCDableName = cdDirectoryString;
                if (macCDableName.StartsWith("localhost/Volumes/"))
                {
                    macCDableName = cdDirectoryString.Substring(18);
                    haveOSXbool = true;
                }
            }


            BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", cellColor, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupMacPrompt, userHash, responseBodyArrayList);
            AppendHtmlField(theText, 1, "CDname", macCDableName, 15, 19, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupMacHaveOSXPrompt, userHash, responseBodyArrayList);
            // The checkbox posts "Yes" under MacOSX when ticked. It starts ticked only when the
            // Volumes prefix was found above.
            AppendHtmlCheckbox("MacOSX", "Yes", haveOSXbool, theText, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);



            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupButtonMessage, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, theText, false, responseBodyArrayList);

            theText = GetTranslatedOrDefaultText(c.TRANS_CDSetupButtonLabel, userHash, responseBodyArrayList);
            // The submit button sends all three fields to the cdInfo handler named in the form's
            // action.
            AppendHtmlSubmitButton(theText, false,  responseBodyArrayList);

            // Frame and form close in reverse order of opening: the generic field frame first,
            // then the form.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // The option list is appended after the closed form, so it is not part of what the
            // submit button posts.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                       c.bCenteringDueToSidebar,
                                                  responseBodyArrayList);
        }

    } // public class SystemRequest
} // namespace Serf
