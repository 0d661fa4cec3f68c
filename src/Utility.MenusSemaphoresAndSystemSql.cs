/*
 * Builds HTML dropdown menus, decides where navigation commands lead, manages edit locks kept in
 * the ASP.NET Cache, and renders several system-admin screens, plus a few string and request
 * helpers. Every method takes the per-request userHash, which carries the HttpContext, the
 * HttpRequest and session values such as ID, Syllabus and Calendar, and appends its HTML to
 * responseBodyArrayList. The event dropdown reads parallel lists that a syllabus load stores in
 * the Cache under keys built from the syllabus number. The lock methods share three key families
 * in the Cache: one global key, "SyllabusLock<n>" and "CalendarLock<n>". Each Set method checks
 * the global key before writing its own, and the matching Release or Unlock method removes it
 * afterwards.
 */
using System;
using System.Web;
using System.Collections;
using System.Security.Cryptography;
using System.Reflection;
using System.Web.Caching;
using System.Data.SqlClient;

namespace Serf
{
    public partial class Utility
    {
        /// <summary>
        /// Writes one complete dropdown into responseBodyArrayList: the sFirstEntry option, then
        /// fixed navigation commands, then, when Syllabus is nonzero, one option per event of that
        /// syllabus. An option is marked selected when its value equals sObjectToPreselect exactly,
        /// using ordinal, case-sensitive string equality, so more than one option can be selected
        /// only if values repeat.
        /// </summary>
        public void AppendHtmlDropDownSerfEventLinkMenu(string sName, string sFirstEntry, string sObjectToPreselect, string sFromEventID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The context is needed only for its Cache, which holds the syllabus event lists read
            // further down.
            HttpContext context = (HttpContext)userHash["HttpContext"];

            // These are unboxing casts, so each key must be present and must hold a boxed int; a
            // missing key or another type throws before any HTML is written.
            int iID = (int)userHash["ID"];
            int iCourse = (int)userHash["Course"];
            int iSyllabus = (int)userHash["Syllabus"];
            // ClassTermSub can be null, empty or the literal text "null"; all three fall back to
            // "Class" where sClass is chosen below.
            string sTopLevelModuleClass = (String)userHash["ClassTermSub"];
            // If the Module Display Class (in this course) doesn't exist, we just use "Class" instead.

            // Fill up two parallel arrays, one with IDs and one with the menu text to display.
            ArrayList idArrayList = new ArrayList();
		  ArrayList textArrayList = new ArrayList();
            // The placeholder option always comes first and carries the value "-1", which a
            // handler can test for to see that nothing real was picked.
            idArrayList.Add("-1"); textArrayList.Add(sFirstEntry);

		  // There are a bunch of special items that most users have access to.
            idArrayList.Add("CurrentClass"); textArrayList.Add("Current Class");
            idArrayList.Add("BriefIndex"); textArrayList.Add("Brief Index");
		  idArrayList.Add("DetailedIndex"); textArrayList.Add("Detailed Index");
		  idArrayList.Add("Preamble"); textArrayList.Add("Preamble");
		  idArrayList.Add("ViewSyllabus"); textArrayList.Add("View Complete Syllabus");
		  idArrayList.Add("InspectAssignments"); textArrayList.Add("Inspect Assignments");
		  idArrayList.Add("SubmitAssignments"); textArrayList.Add("Submit Assignments");
		  idArrayList.Add("PersonalGrades"); textArrayList.Add("See Your Grades");
		  idArrayList.Add("DailyCalendar"); textArrayList.Add("Daily Calendar");
		  idArrayList.Add("WeeklyCalendar"); textArrayList.Add("Weekly Calendar");
		  idArrayList.Add("MonthlyCalendar"); textArrayList.Add("Monthly Calendar");
		  idArrayList.Add("AddToPersonalCalendar"); textArrayList.Add("Add Event to Personal Calendar");
		  idArrayList.Add("DeleteFromPersonalCalendar"); textArrayList.Add("Delete Event from Personal Calendar");
		  idArrayList.Add("EditPersonalCalendar"); textArrayList.Add("Edit Personal Calendar");
		  idArrayList.Add("AssistantEmail"); textArrayList.Add("E-mail a Teaching Assistant");
		  idArrayList.Add("EmailClassmate"); textArrayList.Add("E-mail a Classmate");
		  idArrayList.Add("RegisterEmail"); textArrayList.Add("Register Your E-mail Address");
		  idArrayList.Add("Logon"); textArrayList.Add("Log on to Serf");
		  idArrayList.Add("Logout"); textArrayList.Add("Log Out");
		  idArrayList.Add("ChangeYourPassword"); textArrayList.Add("Change Your Password");
 		  idArrayList.Add("CDinfo"); textArrayList.Add("CD-ROM Drive Setup");
 		  idArrayList.Add("SwitchCourse"); textArrayList.Add("Switch Courses");
  		  idArrayList.Add("EnterForums"); textArrayList.Add("Discussion Forums");

            bool bSelected = false;

            // The menu is opened here and closed by ConcludeHtmlDropdownMenu at the end; there is
            // no early return in between, so the syllabus options always land inside the same
            // menu.
            BeginHtmlDropdownMenu(sName, 1, responseBodyArrayList);

            string sID = "";
            string sText = "";
            // The two lists stay aligned by index because every Add above appends to both of them
            // in the same statement.
            for (int i = 0; i < idArrayList.Count; i++)
            {
                sID = (string)idArrayList[i];
                sText = (string)textArrayList[i];

                bSelected = false;
                // sObjectToPreselect may be null; Equals(null) then returns false and no fixed
                // entry is selected.
                if (sID.Equals(sObjectToPreselect) == true)
                {
                    bSelected = true;
                }
                AppendHtmlDropdownMenu(sID, sText, bSelected, responseBodyArrayList);
            }

           // Now we add the materials from the syllabus.

		  if (iSyllabus != 0)
		  {
			  // This Syllabus instance is used only to load the syllabus into the Cache when its
			  // lists are not there yet.
			  Syllabus syllabus = new Syllabus();

                ArrayList eventIDarrayList = null;
                // The key is built from the syllabus number; for syllabus 12 it is
                // "Syllabus12EventEventIDArrayList". When the key is absent, loadSyllabusIntoCache
                // is called and the key is read again, so the rest of the method depends on that
                // load having stored the list.
                if (context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"] != null)
                {
                    eventIDarrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
                }
                else
                {
                    syllabus.loadSyllabusIntoCache(true, iSyllabus, userHash, responseBodyArrayList);
                    eventIDarrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
                }
                // The length of the event ID list sets the loop count, so the type, heading and
                // text lists read below must be at least as long, or the indexing inside the loop
                // throws.
                int eventsInSyllabusCount = eventIDarrayList.Count;

			  if (eventsInSyllabusCount > 0)
			  {
                    // Examples of the label prefix: a ClassTermSub of "Week" gives "Week"; null,
                    // "" or "null" gives "Class".
                    string sClass = "Class";
                    if (sTopLevelModuleClass != null && sTopLevelModuleClass.CompareTo("") != 0)
                    {
                        if (sTopLevelModuleClass.CompareTo("null") == 0)
                        {
                            sClass = "Class";
                        }
                        else
                        {
                            sClass = sTopLevelModuleClass;
                        }
                    }
                    // The three heading counters start at 1 and are raised only after a heading of
                    // their own type has been written. iEventCounter is reset to 0 at every
                    // heading, so events are numbered from 1 within each heading's group.
                    int iClassCounter = 1;
			     int iGenericClusterCounter = 1;
                    int iOrientationClusterCounter = 1;
                    int iEventCounter = 0;
                    
                    // Load the parallel arrays (from the syllabus' event position arrays) and run them.

                    ArrayList eventIDArrayList = null;
                    if (context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"] != null)
                    {
                        eventIDArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
                    }
                    else
                    {
                        syllabus.loadSyllabusIntoCache(true, iSyllabus, userHash, responseBodyArrayList);
                        eventIDArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
                    }
                    // These three lists are read without a fallback load and rely on the same
                    // cache load that filled the event ID list.
                    ArrayList eventTypeArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventTypeArrayList"];
                    ArrayList eventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventHeadingArrayList"];
                    ArrayList textArrayList1 = (ArrayList)context.Cache["Syllabus" + iSyllabus + "TextArrayList"];
                    
                    for (int i = 0; i < eventsInSyllabusCount; i++)
                    {
                            int iEventID = (int)eventIDArrayList[i];
                            int iEventType = (int)eventTypeArrayList[i];
                            // Headings and texts are decoded from HTML hex codes before they go
                            // into labels or into the module option value.
                            string sEventHeadingText = ConvertHtmlHexCodesToChars((string)eventHeadingArrayList[i], false);
                            string sTextText = ConvertHtmlHexCodesToChars((string)textArrayList1[i], false);
                            // Every option's value starts as "EventID<id>"; the event branches
                            // below then append "#bookmark" or replace the value completely.
                            string sIDtoList = "EventID" + iEventID;
                            string sTextToList = "";

                            // Example: sClass "Week", iClassCounter 3 and heading "Intro" give the
                            // label "Week 3: Intro". The counter is raised only after the option
                            // is written.
                            if (iEventType == 2)
                            {
                                sTextToList = sClass + " " + iClassCounter + ": " + sEventHeadingText;
                                iEventCounter = 0;
                            }
                            else if (iEventType == 4)
                            {
                                // Same labeling scheme as the class headings, but with its own
                                // counter, so generic clusters are numbered separately from
                                // classes.
                                sTextToList = "Generic Cluster " + iGenericClusterCounter + ": " + sEventHeadingText;
                                iEventCounter = 0;
                            }
                            else if (iEventType == 7)
                            {
                                // Type 7 headings keep their own counter,
                                // iOrientationClusterCounter, while the label reads "Preamble
                                // Cluster".
                                sTextToList = "Preamble Cluster " + iOrientationClusterCounter + ": " + sEventHeadingText;
                                iEventCounter = 0;
                            }
                            else if (iEventType == 19 
                                || iEventType == 20
                                || iEventType == 28
                                || iEventType == 29)
                            {
							
                                // For these four types the label comes from GetModuleTitle applied
                                // to the heading text, and the value is replaced by the module
                                // form. Example: heading "Quiz", event 40 and sFromEventID "7"
                                // give "ModuleQuiz.40.7".
                                iEventCounter ++;
                                sTextToList = "&nbsp;&nbsp;Event " + iEventCounter + ": " 
                                + GetModuleTitle(sEventHeadingText, userHash, responseBodyArrayList);
						      // This value embeds the decoded heading, so a preselect string must
						      // use the same decoded heading text to match.
						      sIDtoList = "Module" + sEventHeadingText + "." + iEventID + "." + sFromEventID;     
                            }
                        else if ((iEventType >= 23 
                            && iEventType <= 27)
                            || iEventType == c.ITEM_LEFT_SIDEBAR
                            || iEventType == c.ITEM_RIGHT_SIDEBAR
                            || iEventType == c.ITEM_LOGON_FORM
                            || iEventType == c.ITEM_LOGOUT_FORM
                            || iEventType == c.ITEM_DATABASE_VIEWER
                            || iEventType == c.ITEM_SEARCH_FORM
                            || (iEventType >= 30
                            && iEventType <= 33)
                            || (iEventType >= 13
                            && iEventType <= 18))
                        {
                            // For the listed ranges (13–18, 23–27 and 30–33) and the named item
                            // constants, the label comes from GetItemTitle applied to the event's
                            // text, not to its heading.
                            iEventCounter ++;
                            sTextToList = "&nbsp;&nbsp;Event " + iEventCounter + ": " 
                                + GetItemTitle(sTextText, userHash, responseBodyArrayList);
                            // Example: event 40 gets the value "EventID40#bookmark", so a
                            // preselect of plain "EventID40" does not match it.
                            sIDtoList += "#bookmark";               
                        }

                        else
                        {
                            // Any other type is numbered like an event and labeled with its
                            // decoded heading as it stands.
                            iEventCounter ++;
                            sTextToList = "&nbsp;&nbsp;Event " + iEventCounter + ": " + sEventHeadingText;
                            sIDtoList += "#bookmark";               
                        }

                        if (sTextToList.Length > 0)
				    {
						  bSelected = false;
  						  // The comparison uses the final value, including any "#bookmark" or
  						  // module suffix added above.
  						  if (sIDtoList.Equals(sObjectToPreselect) == true)
						  {
							  bSelected = true;
						  }
						  AppendHtmlDropdownMenu(sIDtoList, sTextToList, bSelected, responseBodyArrayList);
				    }

                        // Increment the correct counter (the one counting events of the type that we just displayed)

					  if (iEventType == 2)
					  {
					      // Raising the counter after the option is written means the first class
					      // is shown as 1 and the next class heading gets 2.
					      iClassCounter ++;
					  }
					  else if (iEventType == 4)
					  {
					      iGenericClusterCounter ++;
					  }
					  else if (iEventType == 7)
					  {
					      iOrientationClusterCounter ++;
					  }
                    }
			  }
		  }
		

		  // Closes the menu opened at the top; this runs whether or not any syllabus events were
		  // listed.
		  ConcludeHtmlDropdownMenu(responseBodyArrayList);
		  
		  return;
	    }

  
	    /// <summary>
	    /// Lists the elements of one item that can hold an answer. Each option's value is the
	    /// element's position as a decimal string and its label is the element's text, shortened.
	    /// Elements of any other type are left out entirely, and the menu can end up with no
	    /// options at all.
	    /// </summary>
	    public void AppendHtmlDropDownAnswerElementMenuForItem(string sName, string sItemID, string sElementPositionToPreselect, Hashtable userHash, ArrayList responseBodyArrayList)
	    {	
            // Fill up empty parallel arrays, which we use below.

            ArrayList arrayOfElementTypes = new ArrayList();
            ArrayList arrayOfElementValues = new ArrayList();
            ArrayList arrayOfElementPositions = new ArrayList();

            ArrayList arrayOfElementSubPositions = new ArrayList();
            ArrayList arrayOfElementLinkDestinations = new ArrayList();
            ArrayList arrayOfElementDates = new ArrayList();
            Item item = new Item();
            // The six lists are filled in parallel by the item, so index i refers to the same
            // element in every list; only the types, values and positions are read here.
            item.collectItemEntriesIntoArrayLists(sItemID, arrayOfElementTypes, arrayOfElementValues, arrayOfElementPositions, arrayOfElementSubPositions, arrayOfElementLinkDestinations, arrayOfElementDates, userHash, responseBodyArrayList);

            bool bSelected = false;

            BeginHtmlDropdownMenu(sName, 1, responseBodyArrayList);

            int iElementType = -1;
            int iElementPosition = -1;
            string sElementValue = "";
		  // Type 23 elements are numbered in the order they appear, starting at 1, and they are
		  // labeled by that number instead of by their text.
		  int iNotchCounter = 0;

            for (int i = 0; i < arrayOfElementTypes.Count; i++)
            {
                iElementType = (int)arrayOfElementTypes[i];

                // Only the element types in this set produce an option; every other type is
                // skipped and gets no position in the menu.
                if (iElementType == 6
                    || iElementType == 7
                    || iElementType == 8
                    || iElementType == 9
                    || iElementType == 12
                    || iElementType == 13
                    || iElementType == 14
                    || iElementType == 18
                    || iElementType == 19
                    || iElementType == 20
                    || iElementType == 21
				|| iElementType == 23
                    || iElementType == 31
                    || iElementType == 32)
                {
                    // We have an item with a display area that's large enough to house an answer.
                    // (Other types of items cannot house answers.)

                    sElementValue = (String)arrayOfElementValues[i];
                    // HTML tags are stripped first and hex codes decoded second, so the length
                    // check below counts the visible characters.
                    sElementValue = StripHtml(sElementValue);
                    sElementValue = ConvertHtmlHexCodesToChars(sElementValue, false);
                    // Example: a 100-character value is cut to its first 72 characters plus "...",
                    // which gives 75 characters.
                    if (sElementValue.Length > 72)
                    {
                        sElementValue = sElementValue.Substring(0, 72) + "...";
                    }

			     // Example: the third type 23 element in the list is labeled "Notch 3", whatever
			     // its stored value holds.
			     if (iElementType == 23)
			     {
			         iNotchCounter = iNotchCounter + 1;
				    sElementValue = "Notch " + iNotchCounter;
			     }

                    iElementPosition = (int)arrayOfElementPositions[i];
                     
			     bSelected = false;
                    // The match is on the position's decimal text, so a preselect of "5" selects
                    // position 5 but "05" selects nothing.
                    if (iElementPosition.ToString().Equals(sElementPositionToPreselect) == true)
                    {
                        bSelected = true;
                    }
                    AppendHtmlDropdownMenu(iElementPosition.ToString(), sElementValue, bSelected, responseBodyArrayList);
                }
            }

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
        }

   

 
        /// <summary>
        /// Returns true when carrying out sCommand with sObject would show what the user already
        /// has. With HomePage or an empty command, that is an object "EventID&lt;n&gt;" whose event
        /// sits at position 1 of the user's syllabus. With LogOut, it is the event at the
        /// FirstEventDisplayed position. Any other command returns false.
        /// </summary>
        public bool DoesCommandBringUpObject(string sCommand, string sObject, Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            // If the user is on Home Page (is trying to log off to it, or has logged on and is going to it) 
	        // or he's logging on, and trying to select the current event, then he or she doesn't have
	        // to go to that event -- he or she can just stay with what they've already got.  If so, 
	        // let the program know that.

	        // If the user is logging off and is going to the current event, then he or she doesn't have
	        // to go to that event -- he or she can just go to Home Page.  If so, let the program know that.

		
		// When users log on, their menus appears in the right sidebar.  When a user selects one, 
		// this function makes sure that that destination is legal.  A destination button isn't legal
		// if it's already on the screen (because the user is already there).
			
		bool bResult = false;
            
            if (sCommand.Equals("HomePage") || sCommand.Equals(""))
            {
                // The user has signed on and just hit the Home Page button, which is a pretty useless
                // thing for the user to do, because she can just stay where she is.

                if (sObject.StartsWith("EventID") == true)
                {
                    // Substring(7) drops the 7-character "EventID" prefix, so "EventID42" gives
                    // "42". The Convert.ToInt32 call below throws if the rest is not numeric.
                    string sEventIDpart = sObject.Substring(7);

                    // Without a Syllabus key, -1 is passed on to the position lookup unchanged.
                    int iSyllabus = -1;
                    if (userHash.ContainsKey("Syllabus") == true)
                    {
                        iSyllabus = (int) userHash["Syllabus"];
                    }
                        
                    int iPositionOfThisEventID = WhatSyllabusPositionIsThisEventID(iSyllabus, System.Convert.ToInt32(sEventIDpart), userHash, responseBodyArrayList);
                    
                    // Position 1 is taken to be the syllabus's first event, the one the home page
                    // shows.
                    if (iPositionOfThisEventID == 1)
                    {
                        bResult = true;
                    }                
                }
            }
            else if (sCommand.Equals("LogOut") == true)
            {
                if (userHash.ContainsKey("FirstEventDisplayed") == true)
                {
                    int firstEventDisplayed = (int) userHash["FirstEventDisplayed"];

                    int iSyllabus = -1;
                    if (userHash.ContainsKey("Syllabus") == true)
                    {
                        iSyllabus = (int)userHash["Syllabus"];
                    }
            
                    if (iSyllabus != -1)
                    {
                        // FirstEventDisplayed is stored as a syllabus position, so it is turned
                        // back into an event ID and then into "EventID<id>" text, because sObject
                        // is compared as text.
                        int iFirstEventDisplayed = whatEventIDIsThisPositionOnSyllabus(iSyllabus, (int) userHash["FirstEventDisplayed"], userHash, responseBodyArrayList);
					    string sFirstEventDisplayed = "EventID" + iFirstEventDisplayed;

                    if (sFirstEventDisplayed.Equals(sObject) == true)
                    {
                        bResult = true;
                    }
                }
            }
            }
            
            return bResult;
	    }


 
        /// <summary>
        /// Rebuilds the whole response as the screen for the event named by sObjectToGoTo, which
        /// must have the form "EventID&lt;n&gt;". The method finds which syllabus owns that event
        /// and its position there, loads the styles, and writes the file start, menu bar, banner,
        /// syllabus view, user options and file end, with the header created last. It also changes
        /// userHash["Syllabus"] to the event's syllabus.
        /// </summary>
        public void RedirectUserToAnotherScreen(string sObjectToGoTo, Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            // Removes the 7-character "EventID" prefix. A shorter string makes Substring throw.
            string sEventIDpart = sObjectToGoTo.Substring(7);
            int iSyllabusID = GetSyllabusIDofSyllabusEvent(sEventIDpart, userHash, responseBodyArrayList);
	        int iPositionToDisplay = WhatSyllabusPositionIsThisEventID(iSyllabusID, System.Convert.ToInt32(sEventIDpart), userHash, responseBodyArrayList);

            // We have to set up a destination user screen and dispatch it to the user.
            States states = new States();
            bool bPermission = states.isUserTrusted(userHash, false) > 0;

            // The style 0 parameters are filled in first, and the user's own style, when a Style
            // key exists, is filled in after them into the same hash.
            FillHashWithStyleParameters(0, userHash, userHash);
            int iStyleNumber = -1;
            if (userHash.ContainsKey("Style")  == true)
            {
            iStyleNumber = (int) userHash["Style"];
            }
            if (iStyleNumber != -1)
            {
                FillHashWithStyleParameters(iStyleNumber, userHash, userHash);
            }

            // Clearing the list discards anything already appended for this request, so the
            // redirect screen replaces earlier partial output instead of following it.
            responseBodyArrayList.Clear();
            BeginHtmlFile(responseBodyArrayList, false, userHash);
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            // Hashtable.Add throws on a key that already exists, so the old Syllabus entry is
            // removed first. Later code in the request sees the event's syllabus.
            if (userHash.ContainsKey("Syllabus") == true)
            {
                userHash.Remove("Syllabus");
            }
            userHash.Add("Syllabus", iSyllabusID);
            Syllabus syllabus = new Syllabus();
            // The syllabus view starts at the position found for the requested event.
            syllabus.viewSyllabus(5, iPositionToDisplay, null, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar,  responseBodyArrayList);
            ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);

            CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
        }


 
        /// <summary>
        /// Returns the lowercase extension of the uploaded file recorded as the Answer for one
        /// user, course, syllabus and event. It returns "" when any ID fails to parse, no row is
        /// found, or the file name has no dot.
        /// </summary>
        public string GetOriginalFilenameExtensionForEvent(string sUserID, string sCourseID, string sSyllabusID, string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
	    {
		  string sExtension = "";
            string sAnswerText = "";

            // Grab the uploaded answer's filename. 
		  // 
		  // The answer will be of this form: 
		  //                                   file.doc~~~Jan-18-2002
		  //
		  // The "~~~" sequence separates the filename from the timestamp at the end, which tells 
		  // when the file was uploaded.
 
             
		  // Note that we could have multiple filenames in the Answer Text, and we'd have to pick
		  // the appropriate one in that case.  But we know that we've been burned only once for
		  // this file, so we only have one filename in our Answer Text.  First, we retrieve the
		  // uploaded file.

            long lUserID, lCourseID, lSyllabusID, lEventID;
            System.Data.SqlClient.SqlDataReader reader = null;

            // All four IDs must parse as longs before a query is built, so only numeric values are
            // joined into the SQL text; if any fails, no query runs and the result is "".
            if (long.TryParse(sUserID, out lUserID) && long.TryParse(sCourseID, out lCourseID)
                && long.TryParse(sSyllabusID, out lSyllabusID) && long.TryParse(sEventID, out lEventID))
            {
		      // Rows are ordered by the length of DateTime and then by DateTime, and the read loop
		      // keeps only the last row, so the row that sorts last wins.
		      string sSQLcommand = "Select Answer from Records where UserID = " + lUserID 
		        + " and CourseID = " + lCourseID 
		        + " and SyllabusID = " + lSyllabusID 
		        + " and EventID = " + lEventID 
		        + " order by datalength(DateTime), DateTime";

                reader = SubmitSqlExecuteReader(sSQLcommand, true, userHash);
            }

            if (reader != null)
            {
                // Each row overwrites sAnswerText, so after the loop it holds the trimmed answer
                // of the final row, or "" if no rows came back.
                while (reader.Read())
                {
                    sAnswerText = (String)reader["Answer"];
                    if (sAnswerText != null)
                    {
                        sAnswerText = sAnswerText.Trim();
                    }
                    else
                    {
                        sAnswerText = "";
                    }
                }
                reader.Close();
            }

            // Example: "Report.DOC~~~Jan-18-2002" becomes "Report.DOC"; without "~~~" the whole
            // text is kept.
            int i = sAnswerText.IndexOf("~~~");
			if (i != -1)
		  {
			sAnswerText = "" + sAnswerText.Substring(0, i);
		  }

		  // Now, we extract the extension. First, we find the last dot.

		  int iLastDot = sAnswerText.LastIndexOf(".");
		  // Example: "archive.tar.gz" gives "gz" and "Report.DOC" gives "doc"; a name ending in a
		  // dot gives "".
		  if (iLastDot != -1)
		  {
			// Extract everything after the last dot, making it into a string and making it entirely
			// lower-case.
			
			sExtension = "" + sAnswerText.Substring(iLastDot + 1).ToLower();
		  }

		  return sExtension;

	    }


        // Utility routines -----------------------------------------------------------

        public void RecordCopyAndPasteSettingsFromUserHash(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
	        // Stores the user's current copy and paste ranges as one CopyPaste row. All six copy
	        // keys must be in userHash as boxed ints, or the casts throw before any SQL runs.
	        int iUserID = (int) userHash["ID"];

		  string sSQLcommand = "";



            int iEventCopySyllabusID = (int) userHash["EventCopySyllabusID"];
            int iEventCopyStartPosition = (int) userHash["EventCopyStartPosition"];
            int iEventCopyStopPosition = (int) userHash["EventCopyStopPosition"];
            int iItemCopyItemID = (int) userHash["ItemCopyItemID"];
            int iItemCopyStartPosition = (int) userHash["ItemCopyStartPosition"];
            int iItemCopyStopPosition = (int) userHash["ItemCopyStopPosition"];

            // The user's existing rows are deleted first, so after the insert this method leaves
            // exactly one row for the user.
            sSQLcommand = "delete from CopyPaste where UserID = " + iUserID;
            SubmitSQLExecuteNonQuery(sSQLcommand, userHash);

            // The insert has no column list, so the values must follow the table's column order:
            // user, event copy syllabus/start/stop, then item copy item/start/stop.
            sSQLcommand = "insert into CopyPaste values (" + iUserID + ", " 
				+ iEventCopySyllabusID + ", " + iEventCopyStartPosition + ", " + iEventCopyStopPosition + ", " 
				+ iItemCopyItemID + ", " + iItemCopyStartPosition + ", " + iItemCopyStopPosition + ")";
            SubmitSQLExecuteNonQuery(sSQLcommand, userHash);
	    }


 

	    /// <summary>
	    /// Takes the global lock only when nothing else is locked: no global key and no cache key
	    /// starting with "SyllabusLock" or "CalendarLock". If another lock is found, it writes a
	    /// feedback message and returns false. On success it stores "GlobalSyllabusCalendarLock"
	    /// with the person's ID and no expiration arguments, so the key stays until it is removed
	    /// or the cache drops it.
	    /// </summary>
	    public bool SetGlobalCalendarAndSyllabiSemaphore(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            int Person_ID = (int)userHash["ID"];
            // An ID of -1 is stored as 0, so a lock owned by ID -1 shows the owner 0.
            if (Person_ID == -1)
            {
                Person_ID = 0;
            }

            // This function sets a global semaphore.   If any other global
            // semaphores are set, this function won't work.
			
            String sCalendarLock = "GlobalSyllabusCalendarLock";
            // The global key is checked before the cache is enumerated, so while a global lock
            // exists its message takes priority over any per-item lock.
            if (context.Cache[sCalendarLock] != null)
            {
                // Somebody's locked all of the calendars -- no go!
			 AppendHtmlTotalFeedbackMessage("Calendars and Syllabi Are Locked", "The calendars and syllabi are locked right now because a system", "administrator is making a structural change to the system.", "If you get this message frequently, please notify your Serf sysadmin.", "In a little while, press your browser's Back button to try again.", userHash, responseBodyArrayList);
                return false;
            }

            // The whole cache is scanned by key prefix, and the first SyllabusLock or CalendarLock
            // key found decides which message is shown.
            System.Collections.IDictionaryEnumerator cacheContents = context.Cache.GetEnumerator();
	        while (cacheContents.MoveNext() == true)
	        {
                string key = cacheContents.Key.ToString();
                if (key.StartsWith("SyllabusLock") == true)
                {
                    // Someone's busy changing one of the syllabi -- no go!
				AppendHtmlTotalFeedbackMessage("A Syllabus Is Busy", "The calendars and syllabi cannot be changed right now because an", "instructor is making a change to a syllabus.  Please wait a few", "seconds, then press your browser's Back button to try again.", "If this keeps happening, tell your Serf sysadmin about it.", userHash, responseBodyArrayList);
				return false;
                }
                if (key.StartsWith("CalendarLock") == true)
                {
                    // Someone's busy changing one of the calendars -- no go!
				AppendHtmlTotalFeedbackMessage("A Calendar Is Busy", "The calendars and syllabi cannot be changed right now because an", "instructor is making a change to a calendar.  Please wait a few", "seconds, then press your browser's Back button to try again.", "If this keeps happening, tell your Serf sysadmin about it.", userHash, responseBodyArrayList);
				return false;
                }
            }

            // Everything's cool.  Lock the system and return positively.

            context.Cache.Insert(sCalendarLock, Person_ID);
            return true;            
        }


        /// <summary>
        /// Removes the global key whoever set it; if no global lock exists, nothing happens.
        /// </summary>
        public void ReleaseGlobalCalendarAndSyllabiSemaphore(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            String sCalendarLock = "GlobalSyllabusCalendarLock";
            if (context.Cache[sCalendarLock] != null)
            {
                context.Cache.Remove(sCalendarLock);
            }
        }


	    /// <summary>
	    /// Takes the lock for the syllabus in userHash["Syllabus"]. It fails with a message if the
	    /// global lock or that syllabus's own lock already exists. Calendar locks are not checked
	    /// here.
	    /// </summary>
	    public bool SetIndividualSyllabusSemaphore(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            // This function sets an individual semaphore - just for this syllabus.
			
            String sCalendarLock = "GlobalSyllabusCalendarLock";
            if (context.Cache[sCalendarLock] != null)
            {
                // Somebody's locked all of the calendars -- no go!
			 AppendHtmlTotalFeedbackMessage("Calendars and Syllabi Are Locked", "The calendars and syllabi are locked right now because a system", "administrator is making a structural change to the system.", "If you get this message frequently, please notify your Serf sysadmin.", "In a little while, press your browser's Back button to try again.", userHash, responseBodyArrayList);
                return false;
            }

            // Example: syllabus 12 uses the key "SyllabusLock12". The cast requires Syllabus to be
            // present as an int.
            sCalendarLock = "SyllabusLock" + (int)userHash["Syllabus"];
            if (context.Cache[sCalendarLock] != null)
            {
                // Someone's busy changing one of the syllabi -- no go!
			 AppendHtmlTotalFeedbackMessage("The Syllabus Is Busy", "The syllabus cannot be changed right now because another", "change is being made to it.  Please wait a few seconds,", "then press your browser's Back button to try again.", "If this keeps happening, tell your Serf sysadmin about it.", userHash, responseBodyArrayList);
			 return false;
            }

            int iPersonID = (int)userHash["ID"];

            if (iPersonID == -1)
            {
                iPersonID = 0;
            }

            // DateTime.MaxValue is the Cache's value for no absolute expiration, and the
            // 120-second span is a sliding expiration. A lock that is never released lapses two
            // minutes after it was last touched.
            context.Cache.Insert(sCalendarLock, iPersonID, null, DateTime.MaxValue, TimeSpan.FromSeconds(120));
            return true;            
        }


        /// <summary>
        /// Builds the same key from userHash["Syllabus"], so Syllabus must not have changed since
        /// the lock was set, or a different key is removed.
        /// </summary>
        public void ReleaseIndividualSyllabusSemaphore(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            string sCalendarLock = "SyllabusLock" + (int)userHash["Syllabus"];
            if (context.Cache[sCalendarLock] != null)
            {
                context.Cache.Remove(sCalendarLock);
            }
        }


        /// <summary>
        /// Works the same way as the syllabus lock, but uses the key "CalendarLock&lt;n&gt;" for
        /// userHash["Calendar"]. Syllabus locks are not checked here.
        /// </summary>
        public bool SetIndividualCalendarSemaphore(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            // This function sets an individual semaphore - just for this calendar.
			
            String sCalendarLock = "GlobalSyllabusCalendarLock";
            if (context.Cache[sCalendarLock] != null)
            {
                // Somebody's locked all of the calendars -- no go!
			 AppendHtmlTotalFeedbackMessage("Calendars and Syllabi Are Locked", "The calendars and syllabi are locked right now because a system", "administrator is making a structural change to the system.", "If you get this message frequently, please notify your Serf sysadmin.", "In a little while, press your browser's Back button to try again.", userHash, responseBodyArrayList);
                return false;
            }

            // Example: calendar 3 uses "CalendarLock3". This key also makes
            // SetGlobalCalendarAndSyllabiSemaphore refuse while it exists.
            sCalendarLock = "CalendarLock" + (int)userHash["Calendar"];
            if (context.Cache[sCalendarLock] != null)
            {
                // Someone's busy changing this calendar -- no go!
			 AppendHtmlTotalFeedbackMessage("The Calendar Is Busy", "The calendar cannot be changed right now because another", "change is being made to it.  Please wait a few seconds,", "then press your browser's Back button to try again.", "If this keeps happening, tell your Serf sysadmin about it.", userHash, responseBodyArrayList);
			  return false;
            }

            int iPersonID = (int)userHash["ID"];
            if (iPersonID == -1)
            {
                iPersonID = 0;
            }
            // Same 120-second sliding expiration as the syllabus lock, so an abandoned calendar
            // lock clears itself.
            context.Cache.Insert(sCalendarLock, iPersonID, null, DateTime.MaxValue, TimeSpan.FromSeconds(120));
            return true;            
        }


        /// <summary>
        /// The key comes from the current userHash["Calendar"], so it must name the same calendar
        /// that was locked.
        /// </summary>
        public void ReleaseIndividualCalendarSemaphore(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            string sCalendarLock = "CalendarLock" + (int)userHash["Calendar"];
            if (context.Cache[sCalendarLock] != null)
            {
                context.Cache.Remove(sCalendarLock);
            }
        }


        /// <summary>
        /// Administrative removal of the global lock, whoever set it, followed by a confirmation
        /// and the lock listing. The Calendar key must be in userHash as an int, or the cast throws
        /// before anything is removed.
        /// </summary>
        public void RemoveGlobalLock(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            int iCalendar = (int)userHash["Calendar"];

            string sCalendarLock;
			
            // Removes the lock if it exists; when it is absent, the screen shows the same message
            // anyway.
            sCalendarLock = "GlobalSyllabusCalendarLock";
            if (context.Cache[sCalendarLock] != null)
            {
                context.Cache.Remove(sCalendarLock);
            }

			AppendHtmlHeading("Global Lock Removed", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The global lock is not on.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);    
            AppendHtmlBreak(responseBodyArrayList);
     
            SystemRequest systemRequest = new SystemRequest();
            // The current locks are listed after the confirmation, so the admin can see what
            // remains.
            systemRequest.displayLocks(userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Removes every cache entry whose key starts with "CalendarLock", whoever set it, then
        /// confirms and lists the remaining locks. Syllabus locks and the global lock are left in
        /// place.
        /// </summary>
        public void UnlockCalendars(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            System.Collections.IDictionaryEnumerator cacheContents = context.Cache.GetEnumerator();
            while (cacheContents.MoveNext() == true)
            {
                string key = cacheContents.Key.ToString();
                if (key.StartsWith("CalendarLock") == true)
                {
                    context.Cache.Remove(key);
                }
            }

            AppendHtmlHeading("Calendar Locks Removed", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "No calendars are locked.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);    
            AppendHtmlBreak(responseBodyArrayList);
     
            SystemRequest systemRequest = new SystemRequest();
            systemRequest.displayLocks(userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Removes every cache entry whose key starts with "SyllabusLock"; calendar locks and the
        /// global lock are not touched.
        /// </summary>
        public void UnlockSyllabi(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            HttpContext context = (HttpContext)userHash["HttpContext"];

            System.Collections.IDictionaryEnumerator cacheContents = context.Cache.GetEnumerator();
            while (cacheContents.MoveNext() == true)
            {
                string key = cacheContents.Key.ToString();
                if (key.StartsWith("SyllabusLock") == true)
                {
                    context.Cache.Remove(key);
                }
            }

            AppendHtmlHeading("Syllabus Locks Removed", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "No syllabi are locked.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);    
            AppendHtmlBreak(responseBodyArrayList);

            SystemRequest systemRequest = new SystemRequest();
            systemRequest.displayLocks(userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Shows the executing assembly's name and version. The full name has the form "Name,
        /// Version=..., Culture=..., PublicKeyToken=...", and the text up to the second comma is
        /// kept, which leaves the name and version. With fewer than two commas, the whole full name
        /// is shown.
        /// </summary>
        public void Version(Hashtable userHash, ArrayList responseBodyArrayList)
        {
			AppendHtmlHeading("Version of Serf Classes", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			
			// Let's try a different route to get the version number -- we don't want the end.

			int i = assembly.FullName.IndexOf(",");
			// j stays -1 when the first comma is missing or when no second comma follows it, and
			// the whole name is then used.
			int j = -1;
			if (i != -1)
			{
				j = assembly.FullName.IndexOf(",", i + 1);
			}

			string sResult = "You are currently running ";
			if (j != -1)
			{
				sResult = sResult + assembly.FullName.Substring(0, j) + ".";
			}
			else
			{
				sResult = sResult + assembly.FullName + ".";
			}

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResult, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);    

			AppendHtmlBreak(responseBodyArrayList);


            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar,  responseBodyArrayList);

        }


 
        /// <summary>
        /// Removes every "&lt;script ... &lt;/script&gt;" block, whatever its letter case, by
        /// cutting from the opening tag through the end of the closing tag. An opening tag with no
        /// closing tag cuts off everything from that tag to the end. Example:
        /// "a&lt;script&gt;x&lt;/script&gt;b" gives "ab". The loop runs while bNotFinished is
        /// false, and setting it to true stops the loop.
        /// </summary>
        public string RemoveScriptFromString(string sText)
	    {
		  string sResult;
		
            sResult = sText;

            bool bNotFinished = false;

		  while (bNotFinished == false)
		  {
			  // Case is ignored by searching a lowercased copy, and the index found there is then
			  // used to cut the original string.
			  int indexOfScriptStart = sResult.ToLower().IndexOf("<script");
			  if (indexOfScriptStart == -1)
			  {
				  bNotFinished = true;
			  }
			  else
			  {
				  // The closing tag is searched only after the opening tag, so a "</script>" that
				  // appears earlier in the text is ignored.
				  int indexOfScriptEnd = sResult.ToLower().IndexOf("</script>", indexOfScriptStart + 1);
					
				  if (indexOfScriptEnd == -1)
				  {
					  bNotFinished = true;
					  sResult = "" + sResult.Substring(0, indexOfScriptStart);
				  }
				  else
				  {
					  // The 9 added to the index is the length of "</script>", so the closing tag
					  // itself is removed too. The loop then searches the shortened string again
					  // from its start.
					  sResult = "" + sResult.Substring(0, indexOfScriptStart) + sResult.Substring(indexOfScriptEnd + 9);
				  }
			  }
		  }		

		  return sResult;
	    }


 
        /// <summary>
        /// Appends one value per name to valueArrayList, in the same order as nameArrayList, so the
        /// two lists line up by index. A missing parameter gives "", and the method always returns
        /// true. The HttpRequest indexer looks in the query string, form, cookies and server
        /// variables.
        /// </summary>
        public bool ParseRequestIntoValuesForNames(ArrayList valueArrayList, ArrayList nameArrayList, HttpRequest Request)
	    {
            for (int i = 0; i < nameArrayList.Count; i++)
            {
                string sName = (string) nameArrayList[i];
                string sValue = Request[sName];

			 if (sValue == null)
			 {
				 sValue = "";
			 }

                valueArrayList.Add(sValue);
            }

            return true;
        }


        /// <summary>
        /// Runs the SQL text posted in the "Query" field and shows the result. Text that contains
        /// "select" anywhere goes through a data reader and is shown as a table; any other text
        /// runs as a non-query. Any exception is shown as text, and the query form is drawn again
        /// underneath.
        /// </summary>
        public void ExecuteSystemSqlCommand(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            // The form names its text area "query"; the request's collections compare names
            // without regard to case, so reading "Query" finds it.
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];

            // Get the command from the FORM query-string.
            string sCommand = Request["Query"];
            

			AppendHtmlHeading("SQL Results", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		try
		{
			// Sometimes the query will be a SELECT query, and sometimes it'll be an action query (such as CREATE
            // or DELETE, which doesn't return anything.  If we write sCommand to ExecuteReader, and the statement
            // is not a SELECT command, we'll crash and fail with a SERIOUS error.
            
            bool bExecuteReader = false;
            System.Data.SqlClient.SqlDataReader reader = null;

            // The test looks for "select" anywhere, not just at the start, so "update T set x =
            // (select 1)" takes the reader path, while "delete from T" runs as a non-query. A
            // missing field leaves sCommand null, and ToLower then throws inside the try.
            if (sCommand.ToLower().IndexOf("select") == -1)
            {
                SubmitSQLExecuteNonQuery(sCommand, userHash);
			    AppendHtmlBreak(responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>Serf is done processing your query.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            else
            {
                bExecuteReader = true;
                // Both the reader call and the rendering below are inside the try, so errors from
                // either end up in the catch block.
                reader = SubmitSqlExecuteReader(sCommand, true, userHash);
            }

			if (bExecuteReader == true)
			{
                // A null reader is reported with the same "done" message as a non-query.
                if (reader == null)
                {
			        AppendHtmlBreak(responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>Serf is done processing your query.", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                }
                else
                {
                    AppendHtmlNewParagraph(responseBodyArrayList);
                    AppendHtmlDataReader(reader, "SQL Results", true, 16, 4, true, userHash, responseBodyArrayList);

                    reader.Close();
                }
			}
		}
		catch (System.Exception e)
		{
			// Joining the exception into a string uses its ToString, which includes the type, the
			// message and the stack trace.
			string sMessage = "Exception on SQL Command: " + e;
			AppendHtmlBreak(responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		}


		AppendHtmlBreak(responseBodyArrayList);

		// The form is drawn again after the results, so another query can be entered on the same
		// page.
		ProcessSystemSQLRequest(userHash, responseBodyArrayList);
	    }

        
        /// <summary>
        /// Draws the admin SQL form: a 4-row, 60-column text area named "query" and a Submit
        /// button. The form posts back to Default.aspx with SystemSQLCommand in the query string,
        /// and ExecuteSystemSqlCommand reads the field from that post.
        /// </summary>
        public void ProcessSystemSQLRequest(Hashtable userHash, ArrayList responseBodyArrayList)
	    {
		    // Display and process a form that lets the System Admin SQL-query the database
			
			string sText;

			// Set the number of printable rows:  
			
			int iPrintableRows = 4;
			int iPrintableColumns = 60;

            // The form's opening call comes before the heading and its closing call comes after
            // the button, so everything in between is posted with it.
            BeginHtmlForm("post", true, "http://" +  c.sMyIPAddress + "/Default.aspx?SystemSQLCommand", responseBodyArrayList);


			AppendHtmlHeading("SQL Query", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		    sText = "Construct your query in the box below, then press the Submit button.";
		    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			AppendHtmlTextArea("query", iPrintableRows, iPrintableColumns, null, true, false, userHash, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlOptionButton("Submit", "Submit", responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar,  responseBodyArrayList);

	    }


        /// <summary>
        /// Walks backward from the element just before iPositionOfButtonPressed to the nearest
        /// earlier entry whose type is one of the four sequencer or action button types, and
        /// returns its index. It returns 0 when none is found or when the start is out of range, so
        /// 0 can mean either a button at index 0 or no button at all.
        /// </summary>
        public int getPositionOfPriorButton(int iPositionOfButtonPressed, ArrayList parameterArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
	    {
            int iPositionToReturn = 0;

            bool bFoundAppropriateButton = false;
            int i = iPositionOfButtonPressed;

            // A start position outside the list skips the search, so 0 is returned.
            if ((i >= parameterArrayList.Count) || (i < 0))
            {
                bFoundAppropriateButton = true;
            }

            while (bFoundAppropriateButton == false)
            {
                // The pressed position itself is never tested, because the index is lowered before
                // the first check. Example: types [button, text, button] with position 2 pressed
                // return 0.
                i = i - 1;
                if (i < 0)
                {
                    bFoundAppropriateButton = true;
                }
                else
                {
                    int iOldParameterType = (int)parameterArrayList[i];
                    // Only the four button types stop the search; every other element type is
                    // passed over.
                    if (iOldParameterType == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON
                        || iOldParameterType == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON 
                    || iOldParameterType == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON
                    || iOldParameterType == c.ELEMENT_DB_ACTION_BUTTON)
                    {
                        iPositionToReturn = i;
                        bFoundAppropriateButton = true;
                    }
                }
            }

            return iPositionToReturn;
        }
    }
}
