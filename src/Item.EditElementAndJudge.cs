/*
 * Edits one element of a test item, loads module, pool and item rows into parallel lists, and
 * judges submitted answers, writing HTML into responseBodyArrayList. Form values come from the
 * HttpRequest stored in userHash under "HttpRequest", and module state such as ModuleID,
 * ModuleSection and ModulePhase is read from userHash itself. editElement validates the form,
 * reads the current Items row, moves overlong texts into the long-string table, then deletes and
 * reinserts the row before handing control to editItem. The collect methods fill caller-supplied
 * ArrayLists so that index k in every list describes the same database row. judge and
 * changeSurveyAnswer resolve a "~~file~~" answer into text, load the item's elements, judge them,
 * and then record results, advance the module or render a feedback page depending on the scenario
 * number in Purpose.
 */
using System;
using System.Collections;
using System.Web;
using System.Data.SqlClient;

namespace Serf
{
   public partial class Item : Utility
   {
      /// <summary>
      /// Replaces the Items row identified by the ItemID and Position form fields with new Text,
      /// Shuffle, Feedback and Wrongback values, keeping the stored Parameter. On any failed check
      /// it writes a feedback message and returns. On success it reopens the item editor through
      /// editItem.
      /// </summary>
      public void editElement (Hashtable userHash, ArrayList responseBodyArrayList)
      {
         // Each form field below is read by name from this request, and a field that is absent
         // from the request comes back as null.
         HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
      
         string newText = httpRequest["Text"];
         string shuffleValue = httpRequest["Shuffle"];
         string feedbackValue = httpRequest["Feedback"];
         // Feedback and Wrongback default to empty so that the HTML checks and the Length tests
         // further down never receive null.
         if (feedbackValue == null)
            feedbackValue = "";
         string wrongbackValue = httpRequest["Wrongback"];
         if (wrongbackValue == null)
            wrongbackValue = "";
         // Extra wrong-answer texts are joined onto Wrongback with "~~|~~" between them, so
         // Wrongback "a" and Wrongback2 "b" give "a~~|~~b". When only Wrongback2 is sent, the
         // result is "~~|~~b", because the base value defaulted to empty.
         string wrongback2Value = httpRequest["Wrongback2"];
         if (wrongback2Value != null)
            wrongbackValue = wrongbackValue + "~~|~~" + wrongback2Value;
         string wrongback3Value = httpRequest["Wrongback3"];
         if (wrongback3Value != null)
            wrongbackValue = wrongbackValue + "~~|~~" + wrongback3Value;
         string wrongback4Value = httpRequest["Wrongback4"];
         if (wrongback4Value != null)
            wrongbackValue = wrongbackValue + "~~|~~" + wrongback4Value;
         string parameter = httpRequest["Parameter"];
         string itemID = httpRequest["ItemID"];
         string position = httpRequest["Position"];
         // EventID, SyllabusID, PoolID, PoolPosition, ModuleID and ReturnPosition take no part in
         // the edit itself; they are only handed to editItem at the end.
         string eventID = httpRequest["EventID"];
         string syllabusID = httpRequest["SyllabusID"];
         string poolID = httpRequest["PoolID"];
         string poolPosition = httpRequest["PoolPosition"];
         string moduleID = httpRequest["ModuleID"];
         string returnPosition = httpRequest["ReturnPosition"];

         int itemNumber;
         int positionNumber;
         int shuffleNumber;
         // Text, ItemID and Position must be non-empty, and ItemID and Position must parse as
         // Int32. Shuffle may be absent or "-1"; any other value must parse as hexadecimal under
         // AllowHexSpecifier, which accepts "1A" as 26 but rejects "0x1A" because the prefix is
         // not allowed.
         if ((newText == null) || (newText.ToString().CompareTo("") == 0) ||
             (itemID == null) || (itemID.ToString().CompareTo("") == 0) || 
             (position == null) || (position.ToString().CompareTo("") == 0) ||
             !Int32.TryParse(itemID, out itemNumber) || !Int32.TryParse(position, out positionNumber) ||
             ((shuffleValue != null) && !shuffleValue.Equals("-1") &&
              !Int32.TryParse(shuffleValue, System.Globalization.NumberStyles.AllowHexSpecifier, null, out shuffleNumber)))
         {
            // No database work has happened yet, so returning here leaves the Items row and the
            // long-string table untouched.
            AppendHtmlTotalFeedbackMessage("Specific Element Not Edited",
                                           "The element was not modified because required entries were invalid.",
                                           "", "", "", 
                                           userHash, responseBodyArrayList);
            return;
         }
     
         // verify permission to edit...
         Syllabus syllabus = new Syllabus();
         // Permission is checked only after the form passes validation. When the check fails, this
         // method adds no output of its own and returns.
         if (!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            return;
      
         string sqlString = "";
         int returnValue = 0;
         int existingItemParameter = 0;
         int existingItemShuffle = 0;
         string existingItemText = "";
         string existingItemFeedback = "";
         string existingItemWrongback = "";
         // The element is located by the pair ItemID plus Position; both values are the strings
         // that passed Int32.TryParse above.
         sqlString = "Select * from Items where ItemID = " + itemID +
                     " and Position = " + position;
         SqlDataReader reader = SubmitSqlExecuteReader(sqlString, true, userHash); 
         // A missing row ends the edit, and the reader is closed before returning so that the
         // connection is not left with an open reader.
         if (!reader.Read())
         {
            AppendHtmlTotalFeedbackMessage("Element Not Found", 
                                           "The element was not found in the database.",
                                           "Please report this problem to your Serf administrator", "", "", 
                                           userHash, responseBodyArrayList);
            if (reader != null)
               reader.Close();
            return; 
         }
      
         // Parameter is carried over unchanged into the reinserted row, because the form has no
         // field that changes it. The stored Shuffle becomes the fallback when the form sends no
         // Shuffle value. The casts require these columns to be non-null.
         existingItemParameter = (int)reader["Parameter"];
         existingItemText = (string)reader["Text"];
         if (existingItemText != null)
            existingItemText = existingItemText.Trim();
         existingItemShuffle = (int)reader["Shuffle"];
         existingItemFeedback = (string)reader["Feedback"];
         if (existingItemFeedback != null)
            existingItemFeedback = existingItemFeedback.Trim();
         existingItemWrongback = (string)reader["Wrongback"];
         if (existingItemWrongback != null)
            existingItemWrongback = existingItemWrongback.Trim();
         // The reader must be closed here, before the long-string calls and the delete and insert
         // below issue their own SQL.
         reader.Close();
      
      
	      string serfTextDirectory = c.sSerfTextDirectory;
      
         // HTML SYNTAX CODE
         string doesContainHtmlIssue = VerifyHtmlInString(newText, 
                                                          userHash, responseBodyArrayList);
         if (doesContainHtmlIssue != null)
         {
            AppendHtmlTotalFeedbackMessage("Element Not Inserted", 
               "The element was not inserted because the text contains a syntax error.", 
               "The error message reads as follows:",
               doesContainHtmlIssue,
               "Please press your browser's Back button and correct this error.", 
               userHash, responseBodyArrayList);
            return;
         }
         // Text longer than 252 characters is stored in the long-string table under ITEMSTRINGS,
         // the item number, the position and slot 1. Any entry with the same keys is deleted first
         // and the new entry is written hex-encoded. The Items column then keeps only a marker,
         // for example "~~file~~TestItem12Position3Type1.txt" for item 12 at position 3.
         if (newText.Length > 252)
         {
            DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS,
                                                 Convert.ToInt32(itemID), Convert.ToInt32(position),
                                                 1, -1, -1, -1, -1, -1,
                                                 -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
            // If the long string cannot be written, the edit stops before the Items row is
            // deleted, so the old row stays in place.
            if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(newText), 
                                               c.ITEMSTRINGS,
                                               Convert.ToInt32(itemID), Convert.ToInt32(position),
                                               1, -1, -1, -1, -1, -1, -1, -1,
                                               -1, -1, -1, "", "", userHash, responseBodyArrayList))
            {
               AppendHtmlTotalFeedbackMessage("Store a Long String", 
                                              "A problem occurred recording the event.",
                                              "The former long string could not be written to the long string table.",
                                              "Please tell your Serf administrator about this.",
                                              "", userHash, responseBodyArrayList);
            return;
            }
            // The marker is built from the request strings itemID and position. It replaces
            // newText, so the insert below stores the marker and not the full text.
            newText = "~~file~~TestItem" + itemID + 
                      "Position" + position + 
                      "Type1.txt";
         }
         // HTML SYNTAX CODE
         doesContainHtmlIssue = VerifyHtmlInString(feedbackValue, 
                                                   userHash, responseBodyArrayList);
         if (doesContainHtmlIssue != null)
         {
            AppendHtmlTotalFeedbackMessage("Element Not Inserted", 
               "The element was not inserted because the text contains a syntax error.", 
               "The error message reads as follows:",
               doesContainHtmlIssue,
               "Please press your browser's Back button and correct this error.", 
               userHash, responseBodyArrayList);
            return;
         }
         // Feedback is moved to the long-string table in the same way, using slot 2. Its marker
         // ends in Type2.txt.
         if (feedbackValue.Length > 252)
         {
            DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS,
                                                 Convert.ToInt32(itemID), Convert.ToInt32(position),
                                                 2, -1, -1, -1, -1, -1,
                                                 -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
            if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(feedbackValue), 
                                               c.ITEMSTRINGS,
                                               Convert.ToInt32(itemID), Convert.ToInt32(position),
                                               2, -1, -1, -1, -1, -1, -1, -1,
                                               -1, -1, -1, "", "", userHash, responseBodyArrayList))
            {
               AppendHtmlTotalFeedbackMessage("Store a Long String", 
                                              "A problem occurred recording the event.",
                                              "The former long string could not be written to the long string table.",
                                              "Please tell your Serf administrator about this.",
                                              "", userHash, responseBodyArrayList);
            return;
            }
            feedbackValue = "~~file~~TestItem" + itemID + 
                            "Position" + position + 
                            "Type2.txt";
         }
         // HTML SYNTAX CODE
         doesContainHtmlIssue = VerifyHtmlInString(wrongbackValue, 
                                                   userHash, responseBodyArrayList);
         if (doesContainHtmlIssue != null)
         {
            AppendHtmlTotalFeedbackMessage("Element Not Inserted", 
               "The element was not inserted because the text contains a syntax error.", 
               "The error message reads as follows:",
               doesContainHtmlIssue,
               "Please press your browser's Back button and correct this error.", 
               userHash, responseBodyArrayList);
            return;
         }
         // The joined Wrongback string, including every "~~|~~" part, is moved as a single entry
         // in slot 3 once its total length passes 252 characters. Its marker ends in Type3.txt.
         if (wrongbackValue.Length > 252)
         {
            DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS,
                                                 Convert.ToInt32(itemID), Convert.ToInt32(position),
                                                 3, -1, -1, -1, -1, -1,
                                                 -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
            if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(wrongbackValue), 
                                               c.ITEMSTRINGS,
                                               Convert.ToInt32(itemID), Convert.ToInt32(position), 
                                               3, -1, -1, -1, -1, -1, -1, -1,
                                               -1, -1, -1, "", "", userHash, responseBodyArrayList))
            {
               AppendHtmlTotalFeedbackMessage("Store a Long String", 
                                              "A problem occurred recording the event.",
                                              "The former long string could not be written to the long string table.",
                                              "Please tell your Serf administrator about this.",
                                              "", userHash, responseBodyArrayList);
               return;
            }
            wrongbackValue = "~~file~~TestItem" + itemID + 
                             "Position" + position +
                             "Type3.txt";
         }
         
         // just true up the shuffle value if its origin is in the parameter table
         if ((existingItemParameter == 38) && (shuffleValue != null) && (!shuffleValue.Equals("-1")))
         {
            // Only when the stored Parameter is 38 is the hexadecimal Shuffle from the form
            // converted to decimal text, so "1A" becomes "26". For any other Parameter, the form
            // value is inserted exactly as it was sent.
            Int32 numericitem = System.Convert.ToInt32(shuffleValue,16);
            shuffleValue = "" + numericitem;
         }
         // When no Shuffle field is sent, the stored value is kept; a stored 5 becomes "5". A sent
         // "-1" passes through both checks above unchanged and is inserted as -1.
         if (shuffleValue == null)
            shuffleValue = "" + existingItemShuffle;

         // the easiest thing to do is to delete the current item, and then
         //   insert it again...
         sqlString = "delete from Items where ItemID = " + itemID + 
                     " and Position = " + position;
         // The row count returned by the delete is not tested. Only the insert's count is checked
         // below.
         returnValue = SubmitSQLExecuteNonQuery(sqlString, userHash);
      
         // add a row to the Items table
         sqlString = "insert into Items values (" + 
                     itemID + ", " +        // ItemID
                     existingItemParameter + ", " +      // Parameter         
                     "'" + ConvertCriticalCharsToHtmlHexCodes(newText) + "', " +     // Text
                     position + ", " +      // Position
                     shuffleValue + ", " +      // Shuffle           
                     "'" + ConvertCriticalCharsToHtmlHexCodes(feedbackValue) + "', " +   // Feedback
                     "'" + ConvertCriticalCharsToHtmlHexCodes(wrongbackValue) + "')";     // Wrongback
         returnValue = SubmitSQLExecuteNonQuery(sqlString, userHash);
   	   // A result of zero means the insert added no row. By this point the old row has already
   	   // been deleted, so the element is absent from Items when this message is shown.
   	   if (returnValue == 0)
   	   {
            AppendHtmlTotalFeedbackMessage("Item Not Inserted", 
                                           "The sql command to insert the item failed.",
                                           "Please report this problem to your Serf system staff.", "", "", 
                                           userHash, responseBodyArrayList);
            return;
   	   }
      
         // On success, control returns to the item editor, using the navigation values that were
         // read from the form at the start.
         editItem(eventID, itemID, position,
                  syllabusID, poolID, poolPosition, 
                  moduleID, returnPosition,
                  userHash, responseBodyArrayList);
      } // editElement  
   
      /// <summary>
      /// Reads every Modules row for one module, ordered by Section, and appends one value per row
      /// to each of the 26 lists in the order the columns are read. The casts expect non-null
      /// columns: Section, Weight, OwnerID and the other numeric columns as int, Reviewing,
      /// Skipping and Changing as Int16, and the remaining columns as string.
      /// </summary>
      public int collectExamEntriesIntoArrayLists (string sModuleID, 
              ArrayList sectionArrayList,
              ArrayList weightArrayList, ArrayList ownerArrayList,
              ArrayList titleArrayList,
              ArrayList forewardArrayList, ArrayList afterwardArrayList,
              ArrayList poolArrayList, ArrayList generationArrayList, 
              ArrayList lengthArrayList, ArrayList competencyArrayList, 
              ArrayList criterionArrayList, ArrayList originArrayList, 
              ArrayList scoringArrayList, ArrayList feedbackModeArrayList,
              ArrayList retriesArrayList, ArrayList formatArrayList, 
              ArrayList triggeringArrayList,
              ArrayList modeArrayList, ArrayList delayDaysArrayList, 
              ArrayList aheadDaysArrayList, ArrayList timeLimitArrayList,
              ArrayList failedLinkArrayList, ArrayList passedLinkArrayList,
              ArrayList reviewingArrayList, ArrayList skippingArrayList, ArrayList changingArrayList,
              Hashtable userHash, ArrayList responseBodyArrayList)
      {    // this method must receive as inputs a set of instantiated and new arraylists
           // it will fill up the arrays from reading the Modules table
           // the return value is an int for the number slots filled
           //    for a test with one or two sections, there should be 1 or 2 slots
           //    if the value is 0, the lists are empty
      
         int i = 0;
         Int32 intContent = 0;
         String stringContent = "";
        
         int moduleNumber;
         // A module ID that does not parse returns 0 before any query runs, which leaves the lists
         // untouched. Only an ID that parses is concatenated into the SQL text.
         if (!Int32.TryParse(sModuleID, out moduleNumber))
            return 0;
         string sqlString = "Select * from Modules where ModuleID = " + sModuleID + 
                            " order by Section";
         SqlDataReader returnReader = SubmitSqlExecuteReader(sqlString, true, userHash); 
         // A null reader is treated as no rows, giving the same 0 result as a module with no
         // sections.
         if (returnReader == null)
         {
            return 0;
         } 
         else
         {
            while (returnReader.Read())
            {
               // i counts the rows that have been read, and it always equals the number of entries
               // added to each list during this call.
               i = i + 1;
               intContent = (int)returnReader["Section"];
               sectionArrayList.Add(intContent);
               intContent = (int)returnReader["Weight"];
               weightArrayList.Add(intContent);
               intContent = (int)returnReader["OwnerID"];
               ownerArrayList.Add(intContent);

               // Text columns are trimmed before they are added, so any leading or trailing
               // whitespace stored in the column does not reach the list.
               stringContent = (string)returnReader["Title"];
               if (stringContent != null)
	               stringContent = stringContent.Trim();
               else
	               stringContent = "";
               titleArrayList.Add(stringContent);
               
               stringContent = (string)returnReader["Foreward"];
               if (stringContent != null)
	               stringContent = stringContent.Trim();
               else
	               stringContent = "";
               forewardArrayList.Add(stringContent);
               
               stringContent = (string)returnReader["Afterward"];
               if (stringContent != null)
	               stringContent = stringContent.Trim();
               else
	               stringContent = "";
               afterwardArrayList.Add(stringContent);
              
               // PoolID links each section to the Pools rows that collectPoolEntriesIntoArrayLists
               // reads, so poolArrayList[k] names the pool for sectionArrayList[k].
               intContent = (int)returnReader["PoolID"];
               poolArrayList.Add(intContent);
               intContent = (int)returnReader["Generation"];
               generationArrayList.Add(intContent);
               intContent = (int)returnReader["Length"];
               lengthArrayList.Add(intContent);

               intContent = (int)returnReader["Competency"];
               competencyArrayList.Add(intContent);
                                    
               intContent = (int)returnReader["Criterion"];
               criterionArrayList.Add(intContent);
               intContent = (int)returnReader["Origin"];
               originArrayList.Add(intContent);
               intContent = (int)returnReader["Scoring"];
               scoringArrayList.Add(intContent);
              
               intContent = (int)returnReader["FeedbackMode"];
               feedbackModeArrayList.Add(intContent);
               intContent = (int)returnReader["Retries"];
               retriesArrayList.Add(intContent);
               intContent = (int)returnReader["Format"];
               formatArrayList.Add(intContent);
               intContent = (int)returnReader["Triggering"];
               triggeringArrayList.Add(intContent);
               
               intContent = (int)returnReader["Mode"];
               modeArrayList.Add(intContent);
               intContent = (int)returnReader["DelayDays"];
               delayDaysArrayList.Add(intContent);
               intContent = (int)returnReader["AheadDays"];
               aheadDaysArrayList.Add(intContent);
               intContent = (int)returnReader["TimeLimit"];
               timeLimitArrayList.Add(intContent);
            
               stringContent = (string)returnReader["FailedLink"];
               if (stringContent != null)
	               stringContent = stringContent.Trim();
               else
	               stringContent = "";
               failedLinkArrayList.Add(stringContent);
               
               stringContent = (string)returnReader["PassedLink"];
               if (stringContent != null)
	               stringContent = stringContent.Trim();
               else
	               stringContent = "";
               passedLinkArrayList.Add(stringContent);
            
               // These three columns are read as Int16 and widened into the Int32 intContent, so
               // their lists hold boxed Int32 values just like the other numeric lists, and
               // callers must unbox them as int.
               intContent = (Int16)returnReader["Reviewing"];
               reviewingArrayList.Add(intContent);
               intContent = (Int16)returnReader["Skipping"];
               skippingArrayList.Add(intContent);
               intContent = (Int16)returnReader["Changing"];
               changingArrayList.Add(intContent);
            }         
            // The reader is closed only after the loop has read every row. The count returned
            // tells the caller how many sections were found.
            returnReader.Close();
            return i;
         }
      
      } // collectExamEntriesIntoArrayLists
   
      /// <summary>
      /// Reads every Pools row for one PoolID, ordered by Position, appending ItemID, Weight and
      /// TimeLimit as int and CommentBox as Int16 widened to int, so index k in all four lists
      /// describes the k-th item of the pool.
      /// </summary>
      public int collectPoolEntriesIntoArrayLists (string sPoolID, 
              ArrayList itemIDArrayList,
              ArrayList weightArrayList, ArrayList timeLimitArrayList,
              ArrayList commentArrayList,
              Hashtable userHash, ArrayList responseBodyArrayList)
      {    // this method must receive as inputs a set of instantiated and new arraylists
           // it will fill up the arrays from reading the tied Pools table
           // the return value is an integer according to 
           //    how many items are listed for the pool
           //    if the return value is 0, all lists are empty
      
         int i = 0;
         Int32 intContent = 0;
      
         int poolNumber;
         // Same guard as for modules: an ID that does not parse returns 0 without querying and
         // leaves the lists empty.
         if (!Int32.TryParse(sPoolID, out poolNumber))
            return 0;
         string sqlString = "Select * from Pools where PoolID = " + sPoolID + 
                            " order by Position";
         SqlDataReader returnReader = SubmitSqlExecuteReader(sqlString, true, userHash); 
         if (returnReader == null)
         {
            return 0;
         } 
         else
         {
            while (returnReader.Read())
            {
               // Each row adds exactly one entry to each of the four lists, so i matches every
               // list's Count when the lists were empty on entry.
               i = i + 1;
             
               intContent = (int)returnReader["ItemID"];
               itemIDArrayList.Add(intContent);
               intContent = (int)returnReader["Weight"];
               weightArrayList.Add(intContent);
               intContent = (int)returnReader["TimeLimit"];
               timeLimitArrayList.Add(intContent);
               intContent = (Int16)returnReader["CommentBox"];
               commentArrayList.Add(intContent);
            }         
            returnReader.Close();
            return i;
         }      
      } // collectPoolEntriesIntoArrayLists
   
      /// <summary>
      /// Fills six lists with one entry per element of the item, reading the element columns of the
      /// Items rows for one ItemID.
      /// </summary>
      public int collectItemEntriesIntoArrayLists (string sItemID, 
              ArrayList parameterArrayList, ArrayList textArrayList,
              ArrayList positionArrayList, ArrayList shuffleArrayList,
              ArrayList feedbackArrayList, ArrayList wrongbackArrayList,
              Hashtable userHash, ArrayList responseBodyArrayList)
      {    // this method must receive as inputs a set of instantiated and new arraylists
           // it will fill up the arrays from reading the tied Items table,
           //    one entry per element of the item, in the order of Position
           //    (Parameter, Position and Shuffle as int; Text, Feedback and Wrongback as string)
           // the return value is an integer according to 
           //    how many elements are listed for the item
           //    if the return value is 0, all lists are empty
      
         int i = 0;
         string stringContent = "";
      
         int itemNumber;
         if (!Int32.TryParse(sItemID, out itemNumber))
            return 0;
         // Unlike the module and pool readers, this query binds the parsed item number to @ItemID
         // through the parameter hash instead of concatenating it into the SQL text.
         string sqlString = "Select Parameter, Text, Position, Shuffle, Feedback, Wrongback from Items" +
                            " where ItemID = @ItemID order by Position";
         Hashtable parameterHash = new Hashtable();
         parameterHash["@ItemID"] = itemNumber;
         SqlDataReader returnReader = SubmitSqlExecuteReaderWithParameters(sqlString, parameterHash, userHash);
         if (returnReader == null)
            return 0;
         while (returnReader.Read())
         {
            i = i + 1;
      
            parameterArrayList.Add((int)returnReader["Parameter"]);
            // IsDBNull uses ordinals that follow the select list: 0 Parameter, 1 Text, 2 Position,
            // 3 Shuffle, 4 Feedback, 5 Wrongback. Reordering the select list requires changing
            // these indexes as well. A NULL text becomes "", and any other value is trimmed.
            stringContent = returnReader.IsDBNull(1) ? "" : ((string)returnReader["Text"]).Trim();
            textArrayList.Add(stringContent);
            positionArrayList.Add((int)returnReader["Position"]);
            shuffleArrayList.Add((int)returnReader["Shuffle"]);
            stringContent = returnReader.IsDBNull(4) ? "" : ((string)returnReader["Feedback"]).Trim();
            feedbackArrayList.Add(stringContent);
            stringContent = returnReader.IsDBNull(5) ? "" : ((string)returnReader["Wrongback"]).Trim();
            wrongbackArrayList.Add(stringContent);
         }         
         // The reader is closed after the last row has been read, and the returned count is then
         // used by callers as the element count for judging.
         returnReader.Close();
         return i;
      } // collectItemEntriesIntoArrayLists
   
      public void changeSurveyAnswer (Hashtable userHash, ArrayList responseBodyArrayList)
      {
         // Both casts require userHash to hold Syllabus as a boxed Int32 and Command as a string.
         Int32 syllabusID = (Int32)userHash["Syllabus"];
         string text = (string)userHash["Command"];
      
         HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
         string sAnswer = httpRequest["Answer"];
         string itemID = httpRequest["ItemID"];
         string sPurpose = httpRequest["Purpose"];
         string sVar1 = httpRequest["Var1"]; 
         string sVar2 = httpRequest["Var2"]; 
         string sVar3 = httpRequest["Var3"]; 
         string sVar4 = httpRequest["Var4"]; 
         string sVar5 = httpRequest["Var5"]; 
         string sVar6 = httpRequest["Var6"]; 
         string sVar7 = httpRequest["Var7"]; 
      
         // A missing Answer becomes empty, so that the StartsWith call below cannot be made on
         // null.
         if (sAnswer == null)    
            sAnswer = "";
         
         // "~~file~~" is eight characters long, so Substring(8) takes the rest as the file name:
         // "~~file~~ans.txt" gives "ans.txt". The file is read only when IsPlainFileName accepts
         // the name; otherwise the answer becomes empty.
         if (sAnswer.StartsWith("~~file~~"))
         {
            string answerFileName = sAnswer.Substring(8);
            sAnswer = IsPlainFileName(answerFileName) ? GetSerfTextFileIntoString (answerFileName) : "";
         }
      
         // The item's parameters are loaded into testItemHash, which is then handed to the judging
         // call together with the element lists.
         Hashtable testItemHash = new Hashtable();
         getTestItemParametersIntoHash(itemID, testItemHash,
                                       userHash, responseBodyArrayList);
      
         ArrayList itemParameterArrayList = new ArrayList();
         ArrayList itemTextArrayList = new ArrayList();
         ArrayList itemShuffleArrayList = new ArrayList();
         ArrayList itemFeedbackArrayList = new ArrayList();
         ArrayList itemWrongbackArrayList = new ArrayList();
         ArrayList itemStampArrayList = new ArrayList();
      
         // The returned count is zero when the item ID does not parse or the item has no rows, and
         // it is passed on as the number of elements to scan and judge.
         int forTestItemCtr = collectItemEntriesIntoArrayLists(itemID, 
                                            itemParameterArrayList, itemTextArrayList, 
                                            itemShuffleArrayList, 
                                            itemFeedbackArrayList, itemWrongbackArrayList, 
                                            itemStampArrayList, 
                                            userHash, responseBodyArrayList);   
         // Presentation settings are scanned before judging, using the same lists that the judging
         // call receives.
         scanItemForPresentationSettingsAndSetThem (itemID, forTestItemCtr, 
                                            itemParameterArrayList, 
                                            itemTextArrayList, itemShuffleArrayList, 
                                            itemFeedbackArrayList, itemWrongbackArrayList, 
                                            itemStampArrayList, 
                                            userHash, responseBodyArrayList);
      
      
         judgeAnswerReturnResultInArrayList(sAnswer, itemID, sPurpose, 
                                   sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, sVar7,
                                   true, testItemHash, 
                                   forTestItemCtr, 
                                   itemParameterArrayList, 
                                   itemTextArrayList, itemShuffleArrayList, 
                                   itemFeedbackArrayList, itemWrongbackArrayList, 
                                   itemStampArrayList, 
                                   userHash, responseBodyArrayList);
      
         // The page shown next comes from the survey review built here, and it does not use the
         // judging call's return value.
         text = "reviewSurvey0." + sVar1 + "." + sVar7 + "." + syllabusID;
      	Exam module = new Exam();
      	module.reviewModule (c.MODULE_TYPE_SURVEY, c.MODULE_GIVE_PRINT_OPTION, text,
      	                     userHash, responseBodyArrayList);
      }
   
      /// <summary>
      /// Judges an answer submitted during a module. The section parameters requested are those for
      /// moduleSection + 1, so a stored section 0 asks for section 1. Both ModuleID and
      /// ModuleSection must be present in userHash as Int32.
      /// </summary>
      public void judge (Hashtable userHash, ArrayList responseBodyArrayList) 
      {
         Int32 moduleID = (Int32)userHash["ModuleID"];
         Int32 moduleSection = (Int32)userHash["ModuleSection"];
      
         HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
         string sAnswer = httpRequest["Answer"];
         string itemID = httpRequest["ItemID"];
         string sPurpose = httpRequest["Purpose"];
         string sVar1 = httpRequest["Var1"]; 
         string sVar2 = httpRequest["Var2"]; 
         string sVar3 = httpRequest["Var3"]; 
         string sVar4 = httpRequest["Var4"]; 
         string sVar5 = httpRequest["Var5"]; 
         string sVar6 = httpRequest["Var6"]; 
      
         Exam exam = new Exam();
         exam.fillHashWithModuleSectionParameters(moduleID, moduleSection+1,
                                                    userHash, responseBodyArrayList);
      
         if (sAnswer == null)
            sAnswer = "";
         // A file reference in Answer is resolved in the same way as in changeSurveyAnswer: the
         // name after the prefix is read only if it is a plain file name.
         if (sAnswer.StartsWith("~~file~~"))
         {
            string answerFileName = sAnswer.Substring(8);
            sAnswer = IsPlainFileName(answerFileName) ? GetSerfTextFileIntoString(answerFileName) : "";
         }
         judgeAnswer (sAnswer, itemID, sPurpose, 
                   sVar1, sVar2, sVar3, sVar4, sVar5, sVar6,
                   userHash, responseBodyArrayList);
      }
   
      /// <summary>
      /// Judges sAnswer against item sItemID for the scenario number in sPurpose and then follows
      /// one of four paths. It can refuse with a resume message, record a no-answer result and move
      /// on, hide feedback and move on, or render a feedback page that ends in a continue button or
      /// a return link, depending on the scenario.
      /// </summary>
      public void judgeAnswer (string sAnswer, string sItemID, string sPurpose, 
                   string sVar1, string sVar2, string sVar3, string sVar4, string sVar5, 
                   string sVar6, 
                   Hashtable userHash, ArrayList responseBodyArrayList) 
      {
   	   JavaDate javaDate = new JavaDate();
   	   // This time stamp is used only when the judge result is null, when it is stored with the
   	   // recorded result.
   	   long stamp = javaDate.getTime();
      
         string text = "";      
         Int32 syllabusID = (int) userHash["Syllabus"];
         Int32 courseID = (int) userHash["Course"];
         Int32 userID = (int) userHash["ID"];
      
         // A syllabus ID of 0 ends the request with the not-connected error before anything is
         // judged.
         if (syllabusID == 0)
         {
            DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
            return;
         }
      
         // Convert.ToInt32 turns a null Purpose into 0 and throws on a value that is not numeric.
         Int32 askScenario = Convert.ToInt32(sPurpose);
         // recordValue starts as Var2, but for module scenarios it is replaced below by the module
         // event ID.
         string recordValue = sVar2;
      
         // locate a matching test item...
         Hashtable testItemHash = new Hashtable();
         getTestItemParametersIntoHash(sItemID, testItemHash,
                                       userHash, responseBodyArrayList);
      
         string answerContent = "";
      
         // in case this is a module-external exam, 
         // i.e. a student reexamination only display test item, 
         // then my test item parameters are not in userHash...
         bool phaseReview = false;
         int moduleID = -1;
         int moduleSection = -1;
         int modulePoolID = -1;
         int moduleItem = -1;
         int moduleTry = -1;
         int moduleRound = -1;
         int moduleEventID = -1;
         int modulePhase = -1;
      
         Exam someExam = new Exam();
      
          // IF THIS IS A TEST ITEM
          if ((askScenario == c.DISPLAYforEXAM) ||
              (askScenario == c.DISPLAYforSTRAND) ||
              (askScenario == c.DISPLAYforSURVEY) ||
              (askScenario == c.DISPLAYforDIAGNOSTIC) ||
              (askScenario == c.DISPLAYforCHANGE))
          {
            moduleID = (int)userHash["ModuleID"];
            moduleSection = (int)userHash["ModuleSection"];
            modulePoolID = (int)userHash["ModulePoolID"];
            moduleItem = (int)userHash["ModuleItem"];
            // A Var4 that is non-empty and not "-1" overrides the item index taken from userHash,
            // so "3" selects item 3. Var4 must be present, because Trim is called on it.
            if ((sVar4.Trim().Length > 0) && (!sVar4.Equals("-1")))
            {
               moduleItem = Convert.ToInt32(sVar4);
            }
            moduleTry = -1;
            if (userHash.ContainsKey("ModuleTry"))
                moduleTry = (int)userHash["ModuleTry"];
            moduleRound = -1;
            if (userHash.ContainsKey("ModuleRound"))
                moduleRound = (int)userHash["ModuleRound"];
            moduleEventID = -1;
            if (userHash.ContainsKey("ModuleEventID"))
                moduleEventID = (int)userHash["ModuleEventID"];
            modulePhase = -1;
            if (userHash.ContainsKey("ModulePhase"))
                 modulePhase = (int)userHash["ModulePhase"];
            // When ModuleEventID is absent, the recorded value becomes "-1".
            recordValue = "" + moduleEventID;
         
            // handle resumable module...
            if (modulePhase == -1)
            {
               someExam.displayResumeModuleMessage(1, userHash, 
                                                      responseBodyArrayList);
               return;
            }
            if (modulePhase == c.MODULE_PHASE_REVIEW_SECTION)
            {
               phaseReview = true;
            }  
            else if (modulePhase != c.MODULE_PHASE_DISPLAY_ITEM)
            {
               someExam.displayResumeModuleMessage(1, userHash, 
                                                      responseBodyArrayList);
               return;
            }       
            // The item stored at moduleItem in the pool must match the submitted ItemID. Within
            // this block, that comparison is enforced only for the exam and change scenarios
            // outside the review phase. Convert.ToInt32 throws if sItemID is not numeric.
            int poolItemID = someExam.getItemIDforItemInPool(moduleItem, modulePoolID,
                                            userHash, responseBodyArrayList);
            int i3ItemID = Convert.ToInt32(sItemID);
            if ((poolItemID != i3ItemID) && (modulePhase != c.MODULE_PHASE_REVIEW_SECTION)
                && (askScenario != c.DISPLAYforSTRAND) && (askScenario != c.DISPLAYforSURVEY)
                && (askScenario != c.DISPLAYforDIAGNOSTIC))
            {
               someExam.displayResumeModuleMessage(1, userHash, 
                                                      responseBodyArrayList);
               return;
            }     
         }
          ArrayList itemParameterArrayList = new ArrayList();
         ArrayList itemTextArrayList = new ArrayList();
         ArrayList itemShuffleArrayList = new ArrayList();
         ArrayList itemFeedbackArrayList = new ArrayList();
         ArrayList itemWrongbackArrayList = new ArrayList();
         ArrayList itemStampArrayList = new ArrayList();
         // The element lists are loaded after the scenario checks, so a request turned away above
         // never reads the Items rows.
         int forTestItemCtr = collectItemEntriesIntoArrayLists(sItemID, 
                                            itemParameterArrayList, itemTextArrayList, 
                                            itemShuffleArrayList, 
                                            itemFeedbackArrayList, itemWrongbackArrayList, 
                                            itemStampArrayList, 
                                            userHash, responseBodyArrayList);
         scanItemForPresentationSettingsAndSetThem (sItemID, forTestItemCtr, 
                                            itemParameterArrayList, 
                                            itemTextArrayList, itemShuffleArrayList, 
                                            itemFeedbackArrayList, itemWrongbackArrayList, 
                                            itemStampArrayList, 
                                            userHash, responseBodyArrayList);
      
         // phaseReview is passed to the judging call, so a review-phase request is judged with
         // that flag set.
         ArrayList judgeAnswerArrayList = judgeAnswerReturnResultInArrayList(sAnswer, sItemID, sPurpose, 
                                   sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, 
                                   "", phaseReview, 
                                   testItemHash, 
                                   forTestItemCtr, 
                                   itemParameterArrayList, 
                                   itemTextArrayList, itemShuffleArrayList, 
                                   itemFeedbackArrayList, itemWrongbackArrayList, 
                                   itemStampArrayList, 
                                   userHash, responseBodyArrayList);
      
         // A null judge result ends the request without a feedback page. The change scenario goes
         // back to its answer review. The other four module scenarios record a NEW_RECORD result
         // with data type 29, no extra values, the raw answer and the stamp, then set the
         // no-answer phase and ask the next item. Any other scenario simply returns.
         if (judgeAnswerArrayList == null)
         {
            if (askScenario == c.DISPLAYforCHANGE)
            {
               someExam.reviewChangeSectionAnswers(userHash, responseBodyArrayList);
               return;
            }
            if ((askScenario == c.DISPLAYforEXAM) || (askScenario == c.DISPLAYforSURVEY)
                || (askScenario == c.DISPLAYforDIAGNOSTIC) || (askScenario == c.DISPLAYforSTRAND))
            {
               int recordType = c.NEW_RECORD;
               int dataType = 29;
               int argCount = 0;
               string values = "";
               recordItemResults (recordType, askScenario, userID, 
                                  sItemID, dataType, 
                                  moduleID, moduleSection, modulePoolID, moduleItem,
                                  courseID, syllabusID, recordValue, 
                                  moduleTry, moduleRound,
                                  sAnswer, argCount, values, stamp, 
                                  userHash, responseBodyArrayList);
               someExam.updateModuleStatusPhase(c.MODULE_PHASE_NO_ANSWER_FEEDBACK,
                                 userID, userHash, responseBodyArrayList);
               someExam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
            }
            return;
         }
      
         // SectionFeedbackMode defaults to -1 when absent. Only the value 1 lets a module scenario
         // continue to the feedback page.
         int sectionFeedbackMode = -1;
         if (userHash.Contains("SectionFeedbackMode"))
             sectionFeedbackMode = (int)userHash["SectionFeedbackMode"];
      
         if ((askScenario == c.DISPLAYforEXAM) || (askScenario == c.DISPLAYforSTRAND) 
             || (askScenario == c.DISPLAYforSURVEY) || (askScenario == c.DISPLAYforDIAGNOSTIC)
             || (askScenario == c.DISPLAYforCHANGE))
         {
             // When feedback is hidden, the change scenario returns to its answer review, and the
             // other four module scenarios mark the item judged with hidden feedback and move to
             // the next item.
             if (sectionFeedbackMode != 1)
             {
                 if (askScenario == c.DISPLAYforCHANGE)
                 {
                     someExam.reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                     return;
                 }
                 if ((askScenario == c.DISPLAYforEXAM) || (askScenario == c.DISPLAYforSTRAND) 
                    || (askScenario == c.DISPLAYforSURVEY) || (askScenario == c.DISPLAYforDIAGNOSTIC))
                 {
                     someExam.updateModuleStatusPhase(c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK,
                                     userID, userHash, responseBodyArrayList);
                     someExam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                 }
                 return;
             }
         }
      
         // Even with feedback mode 1, survey and diagnostic scenarios skip feedback. From here on,
         // the module scenarios that remain are exam, strand and change.
         if ((askScenario == c.DISPLAYforSURVEY) || (askScenario == c.DISPLAYforDIAGNOSTIC))
         {
             someExam.updateModuleStatusPhase(c.MODULE_PHASE_NO_ANSWER_FEEDBACK,
                             userID, userHash, responseBodyArrayList);
             someExam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
             return;
         }
	      // Exam and strand post the continue form to AskNextItem and change posts it to
	      // ChangeAnswers. Other scenarios open no form, which is why the close step further down
	      // adds a break for them instead.
	      if ((askScenario == c.DISPLAYforEXAM) || (askScenario == c.DISPLAYforSTRAND))
	           BeginHtmlForm("post", true, "http://" + c.sMyIPAddress +
				     "/Default.aspx?AskNextItem", responseBodyArrayList);
	      else if (askScenario == c.DISPLAYforCHANGE)
	           BeginHtmlForm("post", true, "http://" + c.sMyIPAddress +
				     "/Default.aspx?ChangeAnswers", responseBodyArrayList);
      
	      text = GetTranslatedOrDefaultText(c.TRANS_ItemFeedback, userHash, responseBodyArrayList);
	      AppendHtmlHeading(text, true, false, 2, userHash, responseBodyArrayList);
      
         // The item title has its HTML stripped and its hex codes converted back to characters
         // before it is shown as a heading.
         string itemTitle = (string)testItemHash["Title"];
         if (itemTitle != null)
         {
            itemTitle = StripHtml(itemTitle);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(itemTitle, false), true, 
                              true, 0, 
                              userHash, responseBodyArrayList);
         }
         AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      
	      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      
         // The judge result is a list of HTML strings, and each one is appended to the response
         // body in its original order.
         for (int i = 0; i < judgeAnswerArrayList.Count; i++)
         {
            answerContent = (string)judgeAnswerArrayList[i];
            responseBodyArrayList.Add(answerContent);
         }
         // The item hash is no longer needed after the title heading has been rendered, so it is
         // cleared and released at this point.
         testItemHash.Clear();
         testItemHash = null;
      
         if (askScenario == c.DISPLAYforSYLLABUS)
         {
            // The syllabus scenario links back to the Event page, appending the URL-encoded Var1
            // directly after "Event", and wraps the link in translated text.
            answerContent = GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusBegin, 
                                                       userHash, responseBodyArrayList) +  
                     "<a href=\"http://" + 
                     c.sMyIPAddress + "/Default.aspx?Event"
                     + HttpUtility.UrlEncode(sVar1) + "\">" + 
		               GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusHyper, userHash, responseBodyArrayList) +
                     "</a>" + 
                     GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusEnd, 
                                                userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, answerContent, true, 
                           responseBodyArrayList);
         }
         else if (askScenario == c.DISPLAYforITEM_EDIT)
         {
            // The item-edit link joins the encoded Var1, Var2 and Var3 with dots, so "5", "2" and
            // "9" give "5.2.9".
            answerContent = "You may <a href=\"http://" + 
                     c.sMyIPAddress + 
                     "/Default.aspx?EditItem>" + 
                     HttpUtility.UrlEncode(sVar1) + "." + HttpUtility.UrlEncode(sVar2) + "." + HttpUtility.UrlEncode(sVar3) +
                     "\">return to the editor</a>, or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, answerContent, true, 
                           responseBodyArrayList);
         }
         else if (askScenario == c.DISPLAYforSYLLABUS_EDIT)
         {
            answerContent = "You may <a href=\"http://" + 
                     c.sMyIPAddress + 
                     "/Default.aspx?EditSyllabus:" + 
                     HttpUtility.UrlEncode(sVar4) + 
                     "\">return to the syllabus editor</a>, or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, answerContent, true, 
                           responseBodyArrayList);
         }
         else if (askScenario == c.DISPLAYforPOOL_EDIT)
         {
            // Var2 is reduced by one when it is positive, so "3" becomes "2" while "0" stays "0".
            // Convert.ToInt32 throws if Var2 is not numeric. The reduced value is placed in the
            // link without URL encoding.
            int sVar2int = Convert.ToInt32(sVar2);
            int decrementint = sVar2int;
            if (decrementint > 0)
                decrementint--;
            sVar2 = "" + decrementint;
            answerContent = "You may <a href=\"http://" + 
                     c.sMyIPAddress + 
                     "/Default.aspx?EditPoolID" + 
                     HttpUtility.UrlEncode(sVar1) + "." + sVar2 + "." +  HttpUtility.UrlEncode(sVar3) + "." +
                     HttpUtility.UrlEncode(sVar4) + "." + HttpUtility.UrlEncode(sVar5) + "." + HttpUtility.UrlEncode(sVar6) +
                     "\">return to the pool editor</a>, or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, answerContent, true, 
                           responseBodyArrayList);
         }    
      else if ((askScenario == c.DISPLAYforEXAM) || (askScenario == c.DISPLAYforSTRAND) 
               || (askScenario == c.DISPLAYforSURVEY) || (askScenario == c.DISPLAYforDIAGNOSTIC)
               || (askScenario == c.DISPLAYforCHANGE))
      {
		      // Module scenarios that reach this point get a continue button, which submits the
		      // form opened above to AskNextItem or ChangeAnswers.
		      text = GetTranslatedOrDefaultText(c.TRANS_ItemContinue, userHash, responseBodyArrayList);
	  	   AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
           AppendHtmlSubmitButton(text, true, responseBodyArrayList);
      }
      
	   ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      
      // The form is closed only for the scenarios that opened one above. The remaining scenarios
      // end the frame with a plain break instead.
      if ((askScenario == c.DISPLAYforEXAM) || (askScenario == c.DISPLAYforSTRAND) 
          || (askScenario == c.DISPLAYforSURVEY) || (askScenario == c.DISPLAYforDIAGNOSTIC)
          || (askScenario == c.DISPLAYforCHANGE))
             ConcludeHtmlForm(true, responseBodyArrayList);
      else
	         AppendHtmlBreak(responseBodyArrayList);
      
	   // The options for the user's type and level close every feedback page, whichever branch
	   // rendered it.
	   AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
   
      } // judgeAnswer

      /// <summary>
      /// Accepts only a bare file name. It rejects null, empty, "." and "..", any invalid file-name
      /// character, and any name that carries a directory part, because GetFileName drops that
      /// part: "a/b.txt" yields "b.txt", which differs from the input, so it fails, while "b.txt"
      /// passes.
      /// </summary>
      private static bool IsPlainFileName(string name)
      {
         return !String.IsNullOrEmpty(name) && name != "." && name != ".." &&
                name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0 &&
                name == System.IO.Path.GetFileName(name);
      }

   }      // class Item
}   // namespace Serf
