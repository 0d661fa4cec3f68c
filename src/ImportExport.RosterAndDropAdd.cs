using System;
using System.Data.SqlClient;
using System.Web;
using System.Collections;
using Serf;

namespace Serf {
    public partial class ImportExport : Utility {
        /// <summary>
        /// Builds a new roster from an uploaded text file. Each record is three fields (first name,
        /// last name, ticket), read in the user's chosen arrival order. A user row is created for
        /// any ticket not already in Users, and each record is linked to the roster in Rosters. Any
        /// validation failure writes a feedback message and returns before anything is written to
        /// the database.
        /// </summary>
        public void importRoster( Hashtable userHash, ArrayList responseBodyArrayList) {
            int count = -1;
            string sqlCommand=null;
            string txtField = null;
            bool insertedRoster=false;
            int rosterID = -1;
            int ownerIDNumber = 0;

            // Receive the fields that came with the WebRequest.
            HttpRequest request = (HttpRequest) userHash["HttpRequest"];
            string ownerID = request["OwnerID"];
            string title = request["Title"];
            HttpPostedFile theFile = request.Files["ImportFrom"];
            string lineFeedBegin = request["LineFeedBegin"];
            string firstNameArrivalOrder = request["FirstNameArrivalOrder"];
            string firstNameStartColumn = request["FirstNameStartColumn"];
            string firstNameEndColumn = request["FirstNameEndColumn"];
            string firstNameFieldNumber = request["FirstNameFieldNumber"];
            string firstNameBreaker = request["FirstNameBreaker"];
            string firstNameTerminator = request["FirstNameTerminator"];
            string firstNameLinesToFeed = request["FirstNameLinesToFeed"];
            string lastNameArrivalOrder = request["LastNameArrivalOrder"];
            string lastNameStartColumn = request["LastNameStartColumn"];
            string lastNameEndColumn = request["LastNameEndColumn"];
            string lastNameFieldNumber = request["LastNameFieldNumber"];
            string lastNameBreaker = request["LastNameBreaker"];
            string lastNameTerminator = request["LastNameTerminator"];
            string lastNameLinesToFeed = request["LastNameLinesToFeed"];
            string ticketArrivalOrder = request["TicketArrivalOrder"];
            string ticketStartColumn = request["TicketStartColumn"];
            string ticketEndColumn = request["TicketEndColumn"];
            string ticketFieldNumber = request["TicketFieldNumber"];
            string ticketBreaker = request["TicketBreaker"];
            string ticketTerminator = request["TicketTerminator"];
            string ticketLinesToFeed = request["TicketLinesToFeed"];
            string removeHyphens = request["RemoveHyphens"];

            // OwnerID must parse as an int because it is inserted unquoted into RosterIndex later.
            // Title, the file and all three arrival orders are required; every other field has a
            // default below.
            if ((ownerID == null || ownerID.CompareTo("") == 0 || !int.TryParse(ownerID, out ownerIDNumber)) ||
                (title == null || title.CompareTo("") == 0) ||
                (theFile == null) ||
                (firstNameArrivalOrder == null || firstNameArrivalOrder.CompareTo("") == 0) ||
                (lastNameArrivalOrder == null || lastNameArrivalOrder.CompareTo("") == 0) ||
                (ticketArrivalOrder == null || ticketArrivalOrder.CompareTo("") == 0)) {
                AppendHtmlTotalFeedbackMessage("Import a Roster", "A field was left blank on the Roster Import form.", 
                    "The roster cannot be imported.", "", "", userHash, responseBodyArrayList);
                return;
            }//__if (request fields were null or blank)

            // Convert some remaining fields if they were empty.
            if (lineFeedBegin == null || lineFeedBegin.CompareTo("") == 0) {
                // Blank fields are replaced with numeric text because Convert.ToInt32 further down
                // throws FormatException on an empty string. A blank LineFeedBegin means no
                // leading lines are skipped.
                lineFeedBegin = "0";
            }//__if (field was blank)
            if (firstNameStartColumn == null || firstNameStartColumn.CompareTo("") == 0) {
                // Blank column bounds become -1 and blank field numbers become 0. These values are
                // passed unchanged to parseFieldForImport.
                firstNameStartColumn = "-1";
            }//__if (field was blank)
            if (firstNameEndColumn == null || firstNameEndColumn.CompareTo("") == 0) {
                firstNameEndColumn = "-1";
            }//__if (field was blank)
            if (firstNameFieldNumber == null || firstNameFieldNumber.CompareTo("") == 0) {
                firstNameFieldNumber = "0";
            }//__if (field was blank)
            if (firstNameBreaker == null || firstNameBreaker.CompareTo("") == 0) {
                firstNameBreaker = "";
            }//__if (field was blank)
            if (firstNameTerminator == null || firstNameTerminator.CompareTo("") == 0) {
                firstNameTerminator = "";
            }//__if (field was blank)
            if (firstNameLinesToFeed == null || firstNameLinesToFeed.CompareTo("") == 0) {
                firstNameLinesToFeed = "0";
            }//__if (field was blank)
            if (lastNameStartColumn == null || lastNameStartColumn.CompareTo("") == 0) {
                lastNameStartColumn = "-1";
            }//__if (field was blank)
            if (lastNameEndColumn == null || lastNameEndColumn.CompareTo("") == 0) {
                lastNameEndColumn = "-1";
            }//__if (field was blank)
            if (lastNameFieldNumber == null || lastNameFieldNumber.CompareTo("") == 0) {
                lastNameFieldNumber = "0";
            }//__if (field was blank)
            if (lastNameBreaker == null || lastNameBreaker.CompareTo("") == 0) {
                lastNameBreaker = "";
            }//__if (field was blank)
            if (lastNameTerminator == null || lastNameTerminator.CompareTo("") == 0) {
                lastNameTerminator = "";
            }//__if (field was blank)
            if (lastNameLinesToFeed == null || lastNameLinesToFeed.CompareTo("") == 0) {
                lastNameLinesToFeed = "0";
            }//__if (field was blank)
            if (ticketStartColumn == null || ticketStartColumn.CompareTo("") == 0) {
                ticketStartColumn = "-1";
            }//__if (field was blank)
            if (ticketEndColumn == null || ticketEndColumn.CompareTo("") == 0) {
                ticketEndColumn = "-1";
            }//__if (field was blank)
            if (ticketFieldNumber == null || ticketFieldNumber.CompareTo("") == 0) {
                ticketFieldNumber = "0";
            }//__if (field was blank)
            if (ticketBreaker == null || ticketBreaker.CompareTo("") == 0) {
                ticketBreaker = "";
            }//__if (field was blank)
            if (ticketTerminator == null || ticketTerminator.CompareTo("") == 0) {
                ticketTerminator = "";
            }//__if (field was blank)
            if (ticketLinesToFeed == null || ticketLinesToFeed.CompareTo("") == 0) {
                ticketLinesToFeed = "0";
            }//__if (field was blank)
            if (removeHyphens == null || removeHyphens.CompareTo("") == 0) {
                // Only the exact string "Yes" turns hyphen removal on, so this "No" and any other
                // value leave it off.
                removeHyphens = "No";
            }//__if (field was blank)

            // Ensure that the three arrival orders are distinct from one another.
            if ((firstNameArrivalOrder.CompareTo(lastNameArrivalOrder) == 0) ||
                (lastNameArrivalOrder.CompareTo(ticketArrivalOrder) == 0) ||
                (firstNameArrivalOrder.CompareTo(ticketArrivalOrder) == 0)) {
                AppendHtmlTotalFeedbackMessage("Import a Roster", "Each element to be imported must have",
                    "a unique arrival order.", "The roster cannot be imported because your",
                    "Import a Roster form had redundant arrival orders.", userHash, responseBodyArrayList);
                return;
            }//__if (at least two arrival orders were--erroneously--the same)

            // Ensure that the three arrival orders were not outside the range 1..3.
            if (((firstNameArrivalOrder.CompareTo("1") != 0) && (firstNameArrivalOrder.CompareTo("2") != 0) && (firstNameArrivalOrder.CompareTo("3") != 0))
                || ((lastNameArrivalOrder.CompareTo("1") != 0) && (lastNameArrivalOrder.CompareTo("2") != 0) && (lastNameArrivalOrder.CompareTo("3") != 0))
                || ((ticketArrivalOrder.CompareTo("1") != 0) && (ticketArrivalOrder.CompareTo("2") != 0) && (ticketArrivalOrder.CompareTo("3") != 0))) {
                // Together with the distinctness test above, passing this test means the three
                // orders are exactly 1, 2 and 3 in some arrangement. Each record therefore visits
                // each field exactly once. The comparisons are on the raw strings, so " 1" or "01"
                // are rejected.
                AppendHtmlTotalFeedbackMessage("Import a Roster", "The arrival order values must equal 1, 2, or 3.",
                    "The roster cannot be imported because your", "Import a Roster form had other arrival values.",
                    "", userHash, responseBodyArrayList);
                return;
            }//__if (at least one arrival order was outside the range 1..3)

            // Ensure that the Roster title is unique.
            bool duplicateTitle = false;
            txtField = "";
            // The title is matched in its hex-coded form because that is the form inserted into
            // RosterIndex below. Both places must use the same conversion or duplicates will slip
            // past.
            sqlCommand = "select * from RosterIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(title) + "'";
            object objRetVal = SubmitSqlExecuteScalar(sqlCommand, userHash);
            // ExecuteScalar yields the first column of the first row, so any non-null result means
            // at least one roster already has this title.
            if (objRetVal != null) {
                duplicateTitle = true;
            }//__if (a roster with the specified title exists in the RosterIndex table)
            if (duplicateTitle) {
                AppendHtmlTotalFeedbackMessage("Import a Roster", "The roster title you specified for the",
                    "imported roster is already in use.", "The roster cannot be imported because",
                    "each roster must have a unique name.", userHash, responseBodyArrayList);
                return;
            }//__if (another Roster already had the specified name)

            // Try getting the file the user specified into memory.
            ArrayList dataStream = new ArrayList();
            // Each element of dataStream is later cast to string, one element per line of the
            // file.
            Boolean retVal = getPostedFileIntoArrayList(theFile, dataStream);
            if (!retVal) {
                AppendHtmlTotalFeedbackMessage("Import a Roster", "An error occurred uploading the file",
                    "so the roster was not imported.", "", 
                    "If this error keeps happening, notify your Serf administrator.",userHash,
                    responseBodyArrayList);
                return;
            }//__if (the file could not be read)

            // Output the results of the roster import.
            AppendHtmlHeading("Roster Import Results", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,
                "Printed below are the results of importing the roster.", true, responseBodyArrayList);

            // LineFeedBegin is a count of lines to skip. For example, 2 starts at index 2. On a
            // two-line file that gives 2 >= Count, and the skip message is shown.
            int lineFeedToBeSkipped = Convert.ToInt32(lineFeedBegin);
            int streamIndex = lineFeedToBeSkipped;
            if (streamIndex >= dataStream.Count) {
                // An empty file always lands here, whatever skip count was given, because 0 >= 0.
                if (dataStream.Count == 0) {
                    AppendHtmlTotalFeedbackMessage("Roster Not Imported", "The source file was empty.", "", "","", userHash, responseBodyArrayList);
                } else {
                    AppendHtmlTotalFeedbackMessage("Roster Not Imported", "You told Serf to skip more lines at the beginning",
                        "of the data than the data stream contains.", "", "", userHash, responseBodyArrayList);
                }//__if(dataStream was empty)
                return;
            }//__if (the user wanted to skip past the data stream)

            // Get the various data about the entities to import.
            string firstName = "";
            string lastName = "";
            string arbitraryTicket = "";
            // Non-numeric, non-blank values throw FormatException here. Only blank values were
            // replaced above.
            int firstNameArrOdr = Convert.ToInt32(firstNameArrivalOrder);
            int firstNameStCol = Convert.ToInt32(firstNameStartColumn);
            int firstNameEdCol = Convert.ToInt32(firstNameEndColumn);
            int firstNameFieldNum = Convert.ToInt32(firstNameFieldNumber);
            int firstNameLinesToFd = Convert.ToInt32(firstNameLinesToFeed);
            int lastNameArrOdr = Convert.ToInt32(lastNameArrivalOrder);
            int lastNameStCol = Convert.ToInt32(lastNameStartColumn);
            int lastNameEdCol = Convert.ToInt32(lastNameEndColumn);
            int lastNameFieldNum = Convert.ToInt32(lastNameFieldNumber);
            int lastNameLinesToFd = Convert.ToInt32(lastNameLinesToFeed);
            int ticketArrOdr = Convert.ToInt32(ticketArrivalOrder);
            int ticketStCol = Convert.ToInt32(ticketStartColumn);
            int ticketEdCol = Convert.ToInt32(ticketEndColumn);
            int ticketFieldNum = Convert.ToInt32(ticketFieldNumber);
            int ticketLinesToFd = Convert.ToInt32(ticketLinesToFeed);
            bool rmHyphens = false;
            if (removeHyphens != null && removeHyphens.CompareTo("Yes") == 0) {
                rmHyphens = true;
            }//__if (the user wants hyphens removed from tickets)

            // Start at streamIndex and feed lines to get firstName, lastName, arbTicket.
            bool matchedFullRecord = false;
            // Indexing is in range because the check above returned whenever streamIndex >= Count.
            string textLine=(string) dataStream[streamIndex]; // Get initial line.
            // fieldCounter runs 1, 2, 3 and is reset to 1 after each complete record. It is
            // compared against the three arrival orders to pick which field to parse.
            int fieldCounter = 1; // Number of stream field Serf is assembling.
            // prev holds streamIndex as it was when the current record began. It is used to tell
            // whether any field fed lines during the record.
            int prev = streamIndex; // Previous row number.
            // The loop handles one field per iteration, not one line. Example: orders 1, 2, 3 with
            // LinesToFeed 1, 1, 1 read the first name from line k, the last name from k+1 and the
            // ticket from k+2, and the next record starts at k+3. With all feeds 0, all three
            // fields come from line k, and the next record starts at k+1.
            while (!matchedFullRecord) {
                if (firstNameArrOdr == fieldCounter) {
                    // A null result ends the whole import at this point. Records already filed
                    // stay in Users and Rosters.
                    firstName = parseFieldForImport (textLine, firstNameStCol, firstNameEdCol, firstNameFieldNum, firstNameBreaker,
                        firstNameTerminator, false, userHash, responseBodyArrayList);
                    if (firstName == null) {
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        return;
                    }//__if (parseFieldForImport returned a null string)
                    // Only positive feeds move streamIndex. Zero or negative values leave the next
                    // field reading the same line.
                    if (firstNameLinesToFd > 0) {
                        streamIndex += firstNameLinesToFd;
                    }//__if (the user wants Serf to skip past lines)
                } else if (lastNameArrOdr == fieldCounter) {
                    lastName = parseFieldForImport (textLine, lastNameStCol, lastNameEdCol, lastNameFieldNum, lastNameBreaker,
                        lastNameTerminator, false,userHash, responseBodyArrayList);
                    if (lastName == null) {
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        return;
                    }//__if (parseFieldForImport returned a null string)
                    if (lastNameLinesToFd > 0) {
                        streamIndex += lastNameLinesToFd;
                    }//__if (the user wants Serf to skip past lines)
                } else if (ticketArrOdr == fieldCounter) {
                    arbitraryTicket = parseFieldForImport (textLine, ticketStCol, ticketEdCol, ticketFieldNum, ticketBreaker,
                        ticketTerminator, rmHyphens, userHash, responseBodyArrayList);
                    if (arbitraryTicket == null) {
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        return;
                    }//__if (parseFieldForImport returned a null string)
                    if (ticketLinesToFd > 0) {
                        streamIndex += ticketLinesToFd;
                    }//__if (the user wants Serf to skip past lines)
                }//__if(the current line is part of the firstName, lastName, or ticket)
                // A record is complete only after the third field, so the database work below runs
                // once per three iterations.
                if (fieldCounter < 3) { // more fields remain in this record
                    fieldCounter++;
                //assimilated a record
                } else {
                    AppendHtmlBreak(responseBodyArrayList);
                    // This line is printed before any database work, so it appears even if the
                    // steps that follow fail.
                    txtField = "Serf rostered the student named " + ConvertCriticalCharsToHtmlHexCodes(firstName) + " " + ConvertCriticalCharsToHtmlHexCodes(lastName) + " with the ticket " + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + ".";
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);

                    // Determine user's ticket already exists in Users.
                    int dynUserID=-1;
                    string firstNameInDB=null;
                    string lastNameInDB=null;
                  
                    // The ticket is looked up in its hex-coded form, the same form the insert
                    // below stores.
                    sqlCommand = "select UserID, FirstName, LastName, SerfName from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "'";
                    SqlDataReader drUser = SubmitSqlExecuteReader(sqlCommand, true, userHash);
                    if (drUser != null) {
                        // Only the first matching row is read. If several users share a ticket,
                        // the first one returned is the one rostered.
                        if (drUser.Read()) {
                            dynUserID = (int)drUser["UserID"];
                            firstNameInDB = (string)drUser["FirstName"];
                            lastNameInDB = (string)drUser["LastName"];
                            string unused = (string)drUser["SerfName"];
                        }//__if (there was a row)
                        drUser.Close();
                    }//__if (the datareader was opened)

                    //________ File the person into Users
                    if (dynUserID != -1) { 
                        txtField = "A user with the Ticket " + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(arbitraryTicket,false)) + " already existed, so that user was placed on the roster.";
                        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                        txtField = "The user's name is " + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(firstNameInDB,false)) + " " + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(lastNameInDB,false)) + ".";
                        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                    }else{
                        // A return of 0 is treated as failure to get the next UserID.
                        int index1 = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
                        if (index1 == 0) {
                            return;
                        }//__if (something went wrong trying to get the next ID)

                        // The insert is positional, so it depends on the column order of the Users
                        // table. The ticket is the ninth value.
                        sqlCommand = "insert into Users values (" + index1 + ", '', '', '" + ConvertCriticalCharsToHtmlHexCodes(firstName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(lastName) + "', 5, '', '', '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "', 0, 0)";
                        count = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                        // Returning here stops all remaining records. Records filed earlier are
                        // kept.
                        if (count == 0) {
                            txtField = "The student with ticket " + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + " was not created due to an SQL problem.";
                            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                            return;
                        }//__if(insert failed)
                    
                        txtField = "Serf created a new student named " + ConvertCriticalCharsToHtmlHexCodes(firstName) + " " + ConvertCriticalCharsToHtmlHexCodes(lastName) + " with the ticket " + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + ".";
                        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                    }//__if (a user ticket already existed in the database)

                    //____ Manage the bookkeeping of the Roster.
                    if (!insertedRoster) {
                        insertedRoster = true;

                        // The Users row for the first record has already been inserted at this
                        // point. It stays even if any of the roster steps below fail.
                        int dynamicIndex1 = GetIdentityForColumnInTable("RosterIndex", "RosterID", userHash, responseBodyArrayList);
                        if (dynamicIndex1 == 0) {
                            return;
                        }//__if (something went wrong trying to get the next ID)

                        // The title is hex-coded the same way as in the duplicate check above, so
                        // a later lookup by title finds this row.
                        sqlCommand = "insert into RosterIndex values (" + dynamicIndex1 + ", " + ownerIDNumber + ", '" + ConvertCriticalCharsToHtmlHexCodes(title.ToString()) + "')";
                        count = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                        if (count == 0) {
                            AppendHtmlTotalFeedbackMessage("Roster Not Created", "An error has occurred creating a slot for the imported roster.",
                                "The roster was not created", "", "", userHash, responseBodyArrayList);
                            return;
                        }//__if (Insert failed)

                        // Get the ID of the new roster.
                        txtField = "";
                        // The new RosterID is read back by Title rather than taken from
                        // dynamicIndex1. This depends on the uniqueness check done before any
                        // insert.
                        sqlCommand = "select RosterID from RosterIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(title) + "'";
                        objRetVal = SubmitSqlExecuteScalar(sqlCommand, userHash);
                        if (objRetVal != null) {
                            rosterID = (int)objRetVal;
                        }//__if

                        if (rosterID == -1) {
                            AppendHtmlTotalFeedbackMessage("Roster Not Imported", "An error occurred obtaining the ID from the newly created Roster.",
                                "The imported Roster was not created.", "", "",userHash, responseBodyArrayList);
                            return;
                        }//__if (the title was not found among the RosterIndex.Titles; serious SQL error)
                   }//__if(Serf has already inserted the RosterIndex item)

                    // A newly created user's ID is read back by ticket instead of reusing index1.
                    if (dynUserID == -1) {
                        sqlCommand = "select UserID from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "'";
                        objRetVal = SubmitSqlExecuteScalar(sqlCommand, userHash);
                        if (objRetVal != null) {
                            dynUserID = (int)objRetVal;
                        }//__if
                    }//__if (the user was newly created)
                    // A failed Rosters insert is reported, and the loop moves on to the next
                    // record.
                    sqlCommand = "insert into Rosters values (" + rosterID + ", " + dynUserID + ")";
                    count = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                    if (count == 0) {
                        txtField = "Serf was <b>unable</b> to add the student named " + ConvertCriticalCharsToHtmlHexCodes(firstName) + " " + ConvertCriticalCharsToHtmlHexCodes(lastName) + " to  roster " + rosterID + ".";
                        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                    }//__if (Insert failed)

                    // Reinitialize the state of the feed.
                    fieldCounter = 1;

                    // If row positions are contiguous, skip one.
                    if (streamIndex == prev) {
                        // If no field fed any lines during this record, streamIndex is advanced by
                        // one so the same line is not parsed again forever.
                        streamIndex++;
                    }//__if
                    // prev now marks where the next record begins.
                    prev = streamIndex;
                }//__if (more dataStream lines should be fed to parseFieldForImport)
               
                // Feed the next line to make the next record; if at end of data, finish regime.
                if (streamIndex >= dataStream.Count) {
                    // Running past the end of the data mid-record ends the loop. The partial
                    // record is discarded without being filed.
                    matchedFullRecord = true;
                } else {
                    // textLine changes only here, so a field with a zero feed reads the same line
                    // as the field before it.
                    textLine=(string) dataStream[streamIndex];
                }//__if (there are more lines)
            }//__while(assimilating lines until Serf has the next record)
            // Completed; report the ID of the new roster.
            AppendHtmlBreak(responseBodyArrayList);
            txtField = "All done; the roster named \"" + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(title,false)) + "\"";
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
            // rosterID is -1 here when no complete record was filed.
            txtField = "has the Serf RosterID " + rosterID + ".";
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        }//__importRoster()

        /// <summary>
        /// Brings an existing roster into line with an uploaded file, using the same field parsing
        /// as importRoster. Tickets in the file that are not on the roster are added, creating
        /// users where needed. Members whose tickets are absent from the file are dropped. No
        /// roster title is checked or created.
        /// </summary>
        public void dropAddWizard( Hashtable userHash, ArrayList responseBodyArrayList) {
            string sqlCommand=null;
            string txtField = null;
            int rosterIDNumber = 0;
            int count = 0;

            // Receive the fields that came with the WebRequest.
            HttpRequest request = (HttpRequest) userHash["HttpRequest"];
            string rosterIDDidCome = request["RosterID"];
            HttpPostedFile theFile = request.Files["ImportFrom"];
            string lineFeedBegin = request["LineFeedBegin"];
            string firstNameArrivalOrder = request["FirstNameArrivalOrder"];
            string firstNameStartColumn = request["FirstNameStartColumn"];
            string firstNameEndColumn = request["FirstNameEndColumn"];
            string firstNameFieldNumber = request["FirstNameFieldNumber"];
            string firstNameBreaker = request["FirstNameBreaker"];
            string firstNameTerminator = request["FirstNameTerminator"];
            string firstNameLinesToFeed = request["FirstNameLinesToFeed"];
            string lastNameArrivalOrder = request["LastNameArrivalOrder"];
            string lastNameStartColumn = request["LastNameStartColumn"];
            string lastNameEndColumn = request["LastNameEndColumn"];
            string lastNameFieldNumber = request["LastNameFieldNumber"];
            string lastNameBreaker = request["LastNameBreaker"];
            string lastNameTerminator = request["LastNameTerminator"];
            string lastNameLinesToFeed = request["LastNameLinesToFeed"];
            string ticketArrivalOrder = request["TicketArrivalOrder"];
            string ticketStartColumn = request["TicketStartColumn"];
            string ticketEndColumn = request["TicketEndColumn"];
            string ticketFieldNumber = request["TicketFieldNumber"];
            string ticketBreaker = request["TicketBreaker"];
            string ticketTerminator = request["TicketTerminator"];
            string ticketLinesToFeed = request["TicketLinesToFeed"];
            string removeHyphens = request["RemoveHyphens"];

            // RosterID must parse as an int because it is placed unquoted in the Rosters queries
            // and deletes below.
            if ((rosterIDDidCome == null || rosterIDDidCome.CompareTo("") == 0 || !int.TryParse(rosterIDDidCome, out rosterIDNumber)) ||
                (theFile == null) ||
                (firstNameArrivalOrder == null || firstNameArrivalOrder.CompareTo("") == 0) ||
                (lastNameArrivalOrder == null || lastNameArrivalOrder.CompareTo("") == 0) ||
                (ticketArrivalOrder == null || ticketArrivalOrder.CompareTo("") == 0)) {
                AppendHtmlTotalFeedbackMessage("Drop/Add Wizard", "A field was left blank on the Drop/Add form.",
                    "The roster cannot be updated.", "", "", userHash, responseBodyArrayList);
                return;
            }//__if (request fields were null or blank)

            // Convert some remaining fields if they were empty.
            if (lineFeedBegin == null || lineFeedBegin.CompareTo("") == 0) {
                lineFeedBegin = "0";
            }//__if (field was blank)
            if (firstNameStartColumn == null || firstNameStartColumn.CompareTo("") == 0) {
                firstNameStartColumn = "-1";
            }//__if (field was blank)
            if (firstNameEndColumn == null || firstNameEndColumn.CompareTo("") == 0) {
                firstNameEndColumn = "-1";
            }//__if (field was blank)
            if (firstNameFieldNumber == null || firstNameFieldNumber.CompareTo("") == 0) {
                firstNameFieldNumber = "0";
            }//__if (field was blank)
            if (firstNameBreaker == null || firstNameBreaker.CompareTo("") == 0) {
                firstNameBreaker = "";
            }//__if (field was blank)
            if (firstNameTerminator == null || firstNameTerminator.CompareTo("") == 0) {
                firstNameTerminator = "";
            }//__if (field was blank)
            if (firstNameLinesToFeed == null || firstNameLinesToFeed.CompareTo("") == 0) {
                firstNameLinesToFeed = "0";
            }//__if (field was blank)
            if (lastNameStartColumn == null || lastNameStartColumn.CompareTo("") == 0) {
                lastNameStartColumn = "-1";
            }//__if (field was blank)
            if (lastNameEndColumn == null || lastNameEndColumn.CompareTo("") == 0) {
                lastNameEndColumn = "-1";
            }//__if (field was blank)
            if (lastNameFieldNumber == null || lastNameFieldNumber.CompareTo("") == 0) {
                lastNameFieldNumber = "0";
            }//__if (field was blank)
            if (lastNameBreaker == null || lastNameBreaker.CompareTo("") == 0) {
                lastNameBreaker = "";
            }//__if (field was blank)
            if (lastNameTerminator == null || lastNameTerminator.CompareTo("") == 0) {
                lastNameTerminator = "";
            }//__if (field was blank)
            if (lastNameLinesToFeed == null || lastNameLinesToFeed.CompareTo("") == 0) {
                lastNameLinesToFeed = "0";
            }//__if (field was blank)
            if (ticketStartColumn == null || ticketStartColumn.CompareTo("") == 0) {
                ticketStartColumn = "-1";
            }//__if (field was blank)
            if (ticketEndColumn == null || ticketEndColumn.CompareTo("") == 0) {
                ticketEndColumn = "-1";
            }//__if (field was blank)
            if (ticketFieldNumber == null || ticketFieldNumber.CompareTo("") == 0) {
                ticketFieldNumber = "0";
            }//__if (field was blank)
            if (ticketBreaker == null || ticketBreaker.CompareTo("") == 0) {
                ticketBreaker = "";
            }//__if (field was blank)
            if (ticketTerminator == null || ticketTerminator.CompareTo("") == 0) {
                ticketTerminator = "";
            }//__if (field was blank)
            if (ticketLinesToFeed == null || ticketLinesToFeed.CompareTo("") == 0) {
                ticketLinesToFeed = "0";
            }//__if (field was blank)
            if (removeHyphens == null || removeHyphens.CompareTo("") == 0) {
                removeHyphens = "No";
            }//__if (field was blank)

            // Ensure that the three arrival orders are distinct from one another.
            if ((firstNameArrivalOrder.CompareTo(lastNameArrivalOrder) == 0) ||
                (lastNameArrivalOrder.CompareTo(ticketArrivalOrder) == 0) ||
                (firstNameArrivalOrder.CompareTo(ticketArrivalOrder) == 0)) {
                AppendHtmlTotalFeedbackMessage("Drop/Add Wizard", "Each element to be imported must have",
                    "a unique arrival order.", "The roster cannot be updated because your",
                    "Drop/Add form had redundant arrival orders.", userHash, responseBodyArrayList);
                return;
            }//__if (at least two arrival orders were--erroneously--the same)

            // Ensure that the three arrival orders were not outside the range 1..3.
            if (((firstNameArrivalOrder.CompareTo("1") != 0) && (firstNameArrivalOrder.CompareTo("2") != 0) && (firstNameArrivalOrder.CompareTo("3") != 0))
                || ((lastNameArrivalOrder.CompareTo("1") != 0) && (lastNameArrivalOrder.CompareTo("2") != 0) && (lastNameArrivalOrder.CompareTo("3") != 0))
                || ((ticketArrivalOrder.CompareTo("1") != 0) && (ticketArrivalOrder.CompareTo("2") != 0) && (ticketArrivalOrder.CompareTo("3") != 0))) {
                AppendHtmlTotalFeedbackMessage("Drop/Add Wizard", "The arrival order values must equal 1, 2, or 3.",
                    "The roster cannot be updated because your", "Drop/Add form had other arrival values.",
                    "", userHash, responseBodyArrayList);
                return;
            }//__if (at least one arrival order was outside the range 1..3)

            // Try getting the file the user specified into memory.
            ArrayList dataStream = new ArrayList();
            Boolean retVal = getPostedFileIntoArrayList(theFile, dataStream);
            if (!retVal) {
                AppendHtmlTotalFeedbackMessage("Import a Roster", "An error occurred uploading the file",
                    "so the roster was not imported.", "", 
                    "If this error keeps happening, notify your Serf administrator.",userHash,
                    responseBodyArrayList);
                return;
            }//__if (the file could not be read)

            // Output the preamble of the results of the roster update.
            string rosterTitle = GetRosterTitle(rosterIDDidCome, userHash, responseBodyArrayList);
            // This stays true only if no add or drop was attempted. Attempts that fail still clear
            // it.
            bool unalteredRoster = true;

            AppendHtmlHeading("Drop/Add Results", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,
                "Printed below are the results of updating the roster", true, responseBodyArrayList);
            txtField = "named " + ConvertCriticalCharsToHtmlHexCodes(rosterTitle) + ".";
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);

            int lineFeedToBeSkipped = Convert.ToInt32(lineFeedBegin);
            int streamIndex = lineFeedToBeSkipped;
            if (streamIndex >= dataStream.Count) {
                if (dataStream.Count == 0) {
                    AppendHtmlTotalFeedbackMessage("Roster Not Imported", "The source file was empty.", "", "","", userHash, responseBodyArrayList);
                } else {
                    AppendHtmlTotalFeedbackMessage("Roster Not Updated", "You told Serf to skip more lines at the beginning",
                        "of the data than the data stream contains.", "", "", userHash, responseBodyArrayList);
                }//__if(dataStream was empty)
                return;
            }//__if (the user wanted to skip past the data stream)

            // Get the various data about the entities to import.
            string firstName = "";
            string lastName = "";
            string arbitraryTicket = "";
            int firstNameArrOdr = Convert.ToInt32(firstNameArrivalOrder);
            int firstNameStCol = Convert.ToInt32(firstNameStartColumn);
            int firstNameEdCol = Convert.ToInt32(firstNameEndColumn);
            int firstNameFieldNum = Convert.ToInt32(firstNameFieldNumber);
            int firstNameLinesToFd = Convert.ToInt32(firstNameLinesToFeed);
            int lastNameArrOdr = Convert.ToInt32(lastNameArrivalOrder);
            int lastNameStCol = Convert.ToInt32(lastNameStartColumn);
            int lastNameEdCol = Convert.ToInt32(lastNameEndColumn);
            int lastNameFieldNum = Convert.ToInt32(lastNameFieldNumber);
            int lastNameLinesToFd = Convert.ToInt32(lastNameLinesToFeed);
            int ticketArrOdr = Convert.ToInt32(ticketArrivalOrder);
            int ticketStCol = Convert.ToInt32(ticketStartColumn);
            int ticketEdCol = Convert.ToInt32(ticketEndColumn);
            int ticketFieldNum = Convert.ToInt32(ticketFieldNumber);
            int ticketLinesToFd = Convert.ToInt32(ticketLinesToFeed);
            bool rmHyphens = false;
            if (removeHyphens != null && removeHyphens.CompareTo("Yes") == 0) {
                rmHyphens = true;
            }//__if (the user wants hyphens removed from tickets)

            // Start at streamIndex and feed lines to get firstName, lastName, arbTicket.
            ArrayList existingRosteredTicketsArrayList = new ArrayList();
            bool matchedFullRecord = false;
            string textLine=(string) dataStream[streamIndex]; // Get initial line.
            int fieldCounter = 1; // Current number of stream fields Serf is assembling.
            int prev = streamIndex; // Previous row number.
            while (!matchedFullRecord) {
                if (firstNameArrOdr == fieldCounter) {
                    firstName = parseFieldForImport (textLine, firstNameStCol, firstNameEdCol, firstNameFieldNum, firstNameBreaker,
                        firstNameTerminator, false, userHash, responseBodyArrayList);
                    if (firstName == null) {
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        return;
                    }//__if (parseFieldForImport returned a null string)
                    if (firstNameLinesToFd > 0) {
                        streamIndex += firstNameLinesToFd;
                    }//__if (the user wants Serf to skip past lines)
                } else if (lastNameArrOdr == fieldCounter) {
                    lastName = parseFieldForImport (textLine, lastNameStCol, lastNameEdCol, lastNameFieldNum, lastNameBreaker,
                        lastNameTerminator, false, userHash, responseBodyArrayList);
                    if (lastName == null) {
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        return;
                    }//__if (parseFieldForImport returned a null string)
                    if (lastNameLinesToFd > 0) {
                        streamIndex += lastNameLinesToFd;
                    }//__if (the user wants Serf to skip past lines)
                } else if (ticketArrOdr == fieldCounter) {
                    arbitraryTicket = parseFieldForImport (textLine, ticketStCol, ticketEdCol, ticketFieldNum, ticketBreaker,
                        ticketTerminator, rmHyphens, userHash, responseBodyArrayList);
                    if (arbitraryTicket == null) {
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        return;
                    }//__if (parseFieldForImport returned a null string)
                    if (ticketLinesToFd > 0) {
                        streamIndex += ticketLinesToFd;
                    }//__if (the user wants Serf to skip past lines)
                }//__if(the current line is part of the firstName, lastName, or ticket)
                if (fieldCounter < 3) { // more fields remain in this record
                    fieldCounter++;
                //assimilated a record
                } else {
                    // Every ticket from the file is recorded, including tickets already on the
                    // roster, so the drop phase below keeps them. They are stored as parsed, not
                    // hex-coded.
                    existingRosteredTicketsArrayList.Add(arbitraryTicket);
                    bool doHandleNewPerson = true;

                    // Does person exist and is currently rostered?
                    sqlCommand = "select UserID from Rosters where RosterID = " + rosterIDNumber + " and UserID IN (select UserID from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "')";
                    // A non-null result means a user with this ticket is already linked to this
                    // roster, so nothing is added for this record.
                    object rosteredUserID = SubmitSqlExecuteScalar(sqlCommand, userHash);
                    if (rosteredUserID != null) {
                        doHandleNewPerson = false;
                    }//__if (the person exists and is currently rostered)

                    // Add the person to the roster, creating the user if needed.
                    if (doHandleNewPerson) {
                        // The flag is cleared before the database work, so a failed add still
                        // reports the roster as updated.
                        unalteredRoster = false;
                        txtField = "<br>Serf added to the roster the student named " + ConvertCriticalCharsToHtmlHexCodes(firstName) + " " + ConvertCriticalCharsToHtmlHexCodes(lastName) + " with the ticket " + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + ".";
                        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);

                        // Determine user's ticket already exists in Users.
                        int dynUserID=-1;
                        string firstNameInDB=null;
                        string lastNameInDB=null; 

                        sqlCommand = "select UserID, FirstName, LastName, SerfName from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "'";
                        SqlDataReader drUser = SubmitSqlExecuteReader(sqlCommand, true, userHash);
                        if (drUser != null) {
                            if (drUser.Read()) {
                                dynUserID = (int)drUser["UserID"];
                                firstNameInDB = (string)drUser["FirstName"];
                                lastNameInDB = (string)drUser["LastName"];
                                string unused = (string)drUser["SerfName"];
                            }//__if (there was a row)
                            drUser.Close();
                        }//__if (the datareader was opened)

                        //________ File the person into Users
                        if (dynUserID != -1) { 
                            txtField = "A user with the Ticket " + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(arbitraryTicket,false)) + " already existed, so that user was placed on the roster.";
                            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                            txtField = "The user's name is " + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(firstNameInDB,false)) + " " + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(lastNameInDB,false)) + ".";
                            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                        }else{
                            int index1 = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
                            if (index1 == 0) {
                                return;
                            }//__if (something went wrong trying to get the next ID)

                            sqlCommand = "insert into Users values (" + index1 + ", '', '', '" + ConvertCriticalCharsToHtmlHexCodes(firstName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(lastName) + "', 5, '', '', '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "', 0, 0)";
                            count = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                            if (count == 0) {
                                txtField = "The student with ticket " + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + " was not created due to an SQL problem.";
                                AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                                return;
                            }//__if(insert failed)
                    
                            txtField = "Serf created a new student named " + ConvertCriticalCharsToHtmlHexCodes(firstName) + " " + ConvertCriticalCharsToHtmlHexCodes(lastName) + " with the ticket " + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + ".";
                            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                        }//__if (a user ticket already existed in the database)

                        if (dynUserID == -1) {
                            sqlCommand = "select UserID from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(arbitraryTicket) + "'";
                            object objRetVal = SubmitSqlExecuteScalar(sqlCommand, userHash);
                            if (objRetVal != null) {
                                dynUserID = (int)objRetVal;
                            }//__if
                        }//__if (the user was newly created)
                        // A failed insert is reported, and the loop carries on with the next
                        // record.
                        sqlCommand = "insert into Rosters values (" + rosterIDNumber + ", " + dynUserID + ")";
                        count = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                        if (count == 0) {
                            txtField = "Serf was <b>unable</b> to add the student named " + ConvertCriticalCharsToHtmlHexCodes(firstName) + " " + ConvertCriticalCharsToHtmlHexCodes(lastName) + " to  roster " + rosterIDDidCome + ".";
                            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                        }//__if (Insert failed)
                    }//__if (the person was not yet rostered)

                    // Reinitialize the state of the feed.
                    fieldCounter = 1;

                    // If row positions are contiguous, skip one.
                    if (streamIndex == prev) {
                        streamIndex++;
                    }//__if
                    prev = streamIndex;
                }//__if (more dataStream lines should be fed to parseFieldForImport)
               
                // Feed the next line to make the next record; if at end of data, finish regime.
                if (streamIndex >= dataStream.Count) {
                    matchedFullRecord = true;
                } else {
                    textLine=(string) dataStream[streamIndex];
                }//__if (there are more lines)
            }//__while(assimilating lines until Serf has the next record)

            // Drop extraneous students.
            ArrayList droppedStudentUserIDArrayList = new ArrayList();
            ArrayList droppedStudentFirstNameArrayList = new ArrayList();
            ArrayList droppedStudentLastNameArrayList = new ArrayList();
            // This runs after all adds, so users added in this run are among those read here.
            // Their tickets are in the file list, so they are kept.
            sqlCommand = "select UserID, FirstName, LastName, Ticket from Users where UserID IN (Select UserID from Rosters where RosterID = " + rosterIDNumber + ")";
            SqlDataReader drCurrentRosterUsers = SubmitSqlExecuteReader(sqlCommand, true, userHash);
            if (drCurrentRosterUsers != null) {
                // If the file gave no complete record, the ticket list is empty and every current
                // member is marked for dropping.
                while (drCurrentRosterUsers.Read()) {
                    // Identify users.
                    int dynCurrentRosterUserID = (int)drCurrentRosterUsers["UserID"];
                    string firstNameInDB = (string)drCurrentRosterUsers["FirstName"];
                    if (firstNameInDB != null) {
                        // Stored values are trimmed before comparison. Tickets from the file are
                        // not trimmed.
                        firstNameInDB = firstNameInDB.Trim();
                    } else {
                        firstNameInDB = "";
                    }//__if
                    string lastNameInDB = (string)drCurrentRosterUsers["LastName"];
                    if (lastNameInDB != null) {
                       lastNameInDB = lastNameInDB.Trim();
                    } else {
                        lastNameInDB = "";
                    }//__if
                    string ticketInDB = (string)drCurrentRosterUsers["Ticket"];
                    if (ticketInDB != null) {
                        ticketInDB = ticketInDB.Trim();
                    } else {
                        ticketInDB = "";
                    }//__if

                    //  See if the user has appeared in the last stream.
                    bool dropTicket = true;
                    // There is no early exit, so every file ticket is compared against each
                    // member.
                    for (int i = 0; i < existingRosteredTicketsArrayList.Count; i++) {
                        string ticketInStream = (string)existingRosteredTicketsArrayList[i];
                        // Both sides are passed through ConvertHtmlHexCodesToChars so that a
                        // hex-coded stored ticket can match a ticket parsed from the file.
                        // CompareTo is culture-sensitive and case-sensitive, so tickets differing
                        // only in case do not match.
                        if (ConvertHtmlHexCodesToChars(ticketInStream,false).CompareTo(ConvertHtmlHexCodesToChars(ticketInDB,false)) == 0) { // don't drop the ticket
                            dropTicket = false;
                        }//__if
                    }//__for

                    // Perform the drop.
                    if (dropTicket) {
                        // The three drop lists are parallel. Index i in each refers to the same
                        // user and must stay aligned.
                        droppedStudentFirstNameArrayList.Add(firstNameInDB);
                        droppedStudentLastNameArrayList.Add(lastNameInDB);
                        droppedStudentUserIDArrayList.Add(dynCurrentRosterUserID);
                    }//__if (the ticket was not in the stream)
                }//__while
                // Deletes run only after this reader is closed, so no command executes while it is
                // still open.
                drCurrentRosterUsers.Close();
            }//__if

            // Drop the students.
            for (int i = 0; i < droppedStudentUserIDArrayList.Count; i++) {
                // Entries are read back from the parallel lists at the same index i.
                int sqlDroppedUserID = (int)droppedStudentUserIDArrayList[i];
                string firstNameInDB = (string)droppedStudentFirstNameArrayList[i];
                string lastNameInDB = (string)droppedStudentLastNameArrayList[i];

                // The flag is cleared for each attempted drop, whether or not the delete succeeds.
                unalteredRoster = false;
                sqlCommand = "delete from Rosters where RosterID = " + rosterIDNumber + " and UserID = " + sqlDroppedUserID;
                count = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                // A count of 0 means no Rosters row matched, and this is reported as a failed
                // drop.
                if (count != 0) {
                    txtField = "<br>Serf dropped the student named " + firstNameInDB + " " + lastNameInDB + " from roster " + rosterIDDidCome + ".";
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                } else {
                    txtField = "Serf could <b>not</b> drop the student named " + firstNameInDB + " " + lastNameInDB + " from roster " + rosterIDDidCome + ".";
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                }//__if
            }//__for

            // Give result feedback regarding whether the roster changed.
            if (unalteredRoster) {
                // The title is decoded and then re-encoded so that a stored hex-coded title
                // displays as its characters.
                txtField = "<br>All done; the roster named \"" + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(rosterTitle,false)) + "\"";
                AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                txtField = "was already up-to-date.  No changes were made.";
                AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
            } else {
                txtField = "<br>All done; the roster named \"" + ConvertCriticalCharsToHtmlHexCodes(ConvertHtmlHexCodesToChars(rosterTitle,false)) + "\"";
                AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
                txtField = "has been updated.";
                AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, txtField, true, responseBodyArrayList);
            }//__if

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        }//__dropAddWizard()

    }//__class
}//__namespace
