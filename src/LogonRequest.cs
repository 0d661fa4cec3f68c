using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	public class LogonRequest : Utility
	{
		public LogonRequest()
		{
		}

		public void Exec(Hashtable userHash, HttpRequest Request, ArrayList responseBodyArrayList)
		{
			//Get form data
			string sSerfName = Request["Name"];
			string sPassword = Request["Password"];
			string sLogonSwitch = Request["Switch"];
			if(sLogonSwitch == null)
			{
				sLogonSwitch = "";
			}
			string sRedirect = Request["Redirect"];
			if(sRedirect == null)
			{
				sRedirect = "";
			}
			string sMessage = "";

			//Determine if this Request is from a user who came in through the system registry operation
			int iUserIDfromRegistering = -1;
			if(userHash.ContainsKey("UserIDfromRegistering"))
			{
				iUserIDfromRegistering = (int)userHash["UserIDfromRegistering"];
			}

			//Set flags based on querystring
			bool bLogonWithTicket = false;

			//Determine if this Request is from a portal that wants us to logon without a form
			//This exception will happen if the request is without form and there is more to the url
			if(userHash.ContainsKey("PortalID") && userHash.ContainsKey("PortalCourseID"))
			{
				if(sSerfName == null || sSerfName == "")
				{
					if(sPassword == null || sPassword == "")
					{
						//See if user does NOT want us to check portal
						int iImmediateLogon = -1;
						if(userHash.ContainsKey("ID"))
						{
							iImmediateLogon = (int) userHash["ID"];
						}
						if(iImmediateLogon < 0)
						{
							bLogonWithTicket = true;
						}
					}
				}
			}

			//If this Request is not from a user who just registered and is NOT from a user
			//trying to log in through an LMS link
			if( (! bLogonWithTicket) && (iUserIDfromRegistering == -1) )
			{
				//And we do not have the form
				if(sSerfName == null || sSerfName == "" || sPassword == null || sPassword == "")
				{
					//Handle the case of being unable to find record of request
					if(sRedirect.Length < 7)
					{
						//START of logon form request steps---------------
						//Clear all properties of user's hash except session variables
						ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);

						//Fill user hash with critical style parameter keys and values
						FillHashWithCriticalStyleValues(userHash);
			
						//Create a state instance
						States s = new States();

						//Fill User hash with style parameters from the "dummy" style of zero
						FillHashWithStyleParameters(0, userHash, userHash);
			
						//Start html generation
						BeginHtmlFile(responseBodyArrayList, false, userHash);

						//Suppress whatever components are set to be suppressed at logon session
						SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
						SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
						SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

						string sHyperlink;
						sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?HomePage";

						BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);
			
						//Display menu bar if one is specified in the style
						AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
						//Display banner if one is specified in the style
						AppendHtmlBanner(userHash, 0, responseBodyArrayList);
			
						//Show form to gather serfname and password
						sMessage = GetTranslatedOrDefaultText(c.TRANS_LogonLeftFieldBlank, userHash,  responseBodyArrayList);
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
						AppendHtmlLogonForm(true, userHash, responseBodyArrayList);
			
						//Tell browser it is the end of the file
						ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);

						//Create header
                        CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
						//END of logon form request steps---------------
					}
					//Bounce user out to another site with an appropriate ticket number if they could not be found
					else
					{
						RedirectUserToAnotherScreen(sRedirect, userHash, responseBodyArrayList);
					}
					//Not getting this far
					return;
				}
			}

			//Get user data by searching users table
			SqlDataReader userReader;
			string sSQL;

			int iUserID = 0;
			int iUserType = 0;
			bool bFoundUser = false;
			if(iUserIDfromRegistering != -1)
			{
				iUserID = iUserIDfromRegistering;
	
				//Remove session variable so no confusion between user sessions if user goes back and logs in as if from their first time
				userHash.Remove("UserIDfromRegistering");

				sSQL = "select SerfName, FirstName, UserType from Users where userID = " + iUserID;
				userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

				string sInFirstName = "";
				if(userReader.Read())
				{
					sInFirstName = (string) userReader["FirstName"];
					if(sInFirstName != null)
					{
						sInFirstName = sInFirstName.Trim();
					}
					else
					{
						sInFirstName = "";
					}
					sInFirstName = ConvertHtmlHexCodesToChars(sInFirstName, false);
					
					iUserType = (short) userReader["UserType"];
					bFoundUser = true;
				}

				userReader.Close();
			}
			else if(! bLogonWithTicket)
			{
				sSQL = "select UserID, SerfName, FirstName, UserType from Users where SerfName = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sSerfName.ToString()) + "'" + " and Password = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sPassword.ToString()) + "'";

				userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

				string sInFirstName = "";
				if(userReader.Read())
				{
					sInFirstName = (string) userReader["FirstName"];
					if(sInFirstName != null)
					{
						sInFirstName = sInFirstName.Trim();
					}
					else
					{
						sInFirstName = "";
					}
					sInFirstName = ConvertHtmlHexCodesToChars(sInFirstName, false);
					
					iUserID = (int) userReader["UserID"];
					iUserType = (short) userReader["UserType"];
					bFoundUser = true;
				}

				userReader.Close();
			}
			else
			{
				//This is likely a web portal logon
				//We want to see if this user has already been validated at the portal.
				long lToken = 0;
				System.Web.HttpCookie userTokenCookie = Request.Cookies["Token"];
				if(userTokenCookie != null)
				{
					lToken = Convert.ToInt64(userTokenCookie.Value);
				}

				//If user is currently validated we will find they already have an account
				if(new States().isVisitFromThisAddress(lToken, userHash))
				{
					//Just set serf user id right here
					iUserID = Convert.ToInt32(lToken);
				}
				else
				{
					//No serfname is available to define user so it is not really a
					//registration, but we will call it that anyway.
					int iTempID = GetIdentityForColumnInTable("Visits", "VisitID", userHash, responseBodyArrayList);
					if(iTempID == 0)
					{
						iTempID = GetIdentityForColumnInTable("Visits", "VisitID", userHash, responseBodyArrayList);
					}

					JavaDate d = new JavaDate();

					//Perform the update now
					sSQL = "insert into Visits values (" + iTempID + ", " + "'" + d.getTime() + "', " + (int) userHash["PortalID"] + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes((string) userHash["URL"]) + "'" + ", " + "'', 0, " + userHash["PortalCourseID"] + ")";

					SubmitSQLExecuteNonQuery(sSQL, userHash);

					iUserID = iTempID * -1;
				}

				iUserType = 5;
				bFoundUser = true;
			}

			//If we found user based on table search get the attributes of this user's state
			if(bFoundUser)
			{
				//Declare local variables
				string sURL = "";
				int iCourseID = 0;
				int iSyllabusID = 0;
				int iEventID = 0;
				int iCalendarID = 0;
				int iStyleID = 0;

				sSQL = "Select URL, Course, Syllabus, Event, Calendar, Style from States where ID = " + iUserID;
				userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

				if(userReader.Read())
				{
					sURL = (string) userReader["URL"];
					iCourseID = (int) userReader["Course"];
					iSyllabusID = (int) userReader["Syllabus"];
					iEventID = (int) userReader["Event"];
					iCalendarID = (int) userReader["Calendar"];
					iStyleID = (int) userReader["Style"];
				}
				//If this user does not have a record this will close the reader with EOF param being false
				userReader.Close();

				//See if the URL in the record is just an echo of this student's IP address
				//If so, erase it completely because it is just filler in there
				if (sURL.StartsWith(Request.UserHostAddress))
				{
					sURL = "";
				}
				
				//If Sender sent in a Course param make sure it points to a valid course
				sSQL = "Select CourseID from Courses where CourseID = " + iCourseID;
				object xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
				if(xTemp == null)
				{
					//Blow away the bad course that was kept in the phsyical url file
					iCourseID = 0;
				}

				//See if the state lift-off wants us to blow away the syllabus set
				sSQL = "Select SyllabusID from Syllabi where SyllabusID = " + iSyllabusID;
				xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
				if(xTemp == null)
				{
					//Blow away the bad syllabus that was kept in the phsyical url file
					iSyllabusID = 0;
				}

				//See if the new scenario wants us to blow away the calendar set
				sSQL = "Select CalendarID from CalendarIndex where CalendarID = " + iCalendarID;
				xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
				if(xTemp == null)
				{
					//Blow away the bad calendar that was kept in the phsyical url file
					iCalendarID = 0;
				}

				//See if the new scenario wants us to blow away the style set
				sSQL = "Select StyleID from StyleIndex where StyleID = " + iStyleID;
				xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
				if(xTemp == null)
				{
					//Blow away the bad style that was kept in the phsyical url file
					iStyleID = 0;
				}

				//If we have no valid course yet
				if(iUserID > 0 && iCourseID == 0)
				{
					//Then see if the user's course id was set in the users table
					sSQL = "Select CourseID from Users where UserID = " + iUserID;
					xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
					if(xTemp != null)
					{
						iCourseID = (int) xTemp;
					}

					//If user is a student and we just got a course id from the users table (default table)
					//verify user is in roster for that course
					if( (iUserType > 3) && (iCourseID != 0) )
					{
						//Set flags
						int iRosterID = 0;

						//Get roster id for this course
						sSQL = "Select RosterID from Courses where CourseID = " + iCourseID;
						xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
						if(xTemp != null)
						{
							iRosterID = (int) xTemp;
						}

						//If roster id was zero we know this course is invalid
						if(iRosterID == 0)
						{
							iCourseID = 0;
						}
						else
						{
							bool b = false;
							//Check for user in that roster
							sSQL = "Select UserID from Rosters where UserID = " + iUserID + 
							  " and RosterID = " + iRosterID;
							xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
							if(xTemp != null)
							{
								b = true;
							}
							if(! b)
							{
								iCourseID = 0;
							}
						}
					}

					//If we have a valid course id now
					if(iCourseID != 0)
					{
						//Make sure it is set for everything
						sSQL = "Select SyllabusID, CalendarID, StyleID from Courses where CourseID = " + iCourseID;
					
						userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

						if(userReader.Read())
						{
							iSyllabusID = (int) userReader["SyllabusID"];
							iCalendarID = (int) userReader["CalendarID"];
							iStyleID = (int) userReader["StyleID"];
						}

						userReader.Close();
					}
				}

				//Allow user logon switch override
				if(sLogonSwitch.Length > 0)
				{
					//Use special course id if above zero
					if(iUserType > 3)
					{
						//See if user is in the roster of the course they chose in the switch
						int iRosterID = 0;
						int iSwitchCourseID;
						Int32.TryParse(sLogonSwitch, out iSwitchCourseID);

						//Get roster id for this course
						sSQL = "Select RosterID from Courses where CourseID = " + iSwitchCourseID;

						xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
						if(xTemp != null)
						{
							iRosterID = (int) xTemp;
						}

						//If roster id was zero we know this course is invalid
						if(iRosterID == 0)
						{
							iCourseID = 0;
						}
						else
						{
							//Check for user in that roster
							bool b = false;
							sSQL = "Select UserID from Rosters where UserID = " + iUserID + 
							  " and RosterID = " + iRosterID;
							xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
							if(xTemp != null)
							{
								b = true;
								iCourseID = Convert.ToInt16(sLogonSwitch);
							}
							if(! b)
							{
								iCourseID = 0;
							}
						}
					}
					
					//If we still have a valid course id (valid for either instructor or student)
					if(iCourseID != 0)
					{
						//Make sure it is set for everything
						sSQL = "Select SyllabusID, CalendarID, StyleID from Courses where CourseID = " + iCourseID;
						userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

						if(userReader.Read())
						{
							iSyllabusID = (int) userReader["SyllabusID"];
							iCalendarID = (int) userReader["CalendarID"];
							iStyleID = (int) userReader["StyleID"];
						}

						userReader.Close();
					}

				}

				//Make sure course id, syllabus id, calendar id and style id are set up good
				if(iCourseID == 0 || iSyllabusID == 0)
				{
					if(iUserID > 0)
					{
						//If user is definitely an instructor then try to get
						//the first id of a course where user is instructor... accounting
						//for the possibility of being in team teaching table
						if(iUserType <= 3)
						{
							//Assign the first course in the list to course id
							sSQL = "Select CourseID, SyllabusID, CalendarID, StyleID  from Courses where InstructorID = " + iUserID +
								" or CourseID IN (select CourseID from TeamTeaching where InstructorID = " + iUserID + ")";

							userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

							if(userReader.Read())
							{
								iCourseID = (int) userReader["CourseID"];
								iSyllabusID = (int) userReader["SyllabusID"];
								iCalendarID = (int) userReader["CalendarID"];
								iStyleID = (int) userReader["StyleID"];
							}

							userReader.Close();
						}
						//If user is definitely a student, try to get the first course in the rosters
						//they are a member of
						else if(iUserType > 3)
						{
							//Do an additional query if this is a student in order to get their roster id
							int iRosterID = 0;
							sSQL = "Select RosterID from Rosters where UserID = " + iUserID;

							xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
							if(xTemp != null)
							{
								iRosterID = (int) xTemp;
							}

							//If we actually found any roster id
							if(iRosterID > 0)
							{
								//Assign the first course in the list to course id
								sSQL = "Select CourseID, SyllabusID, CalendarID, StyleID from Courses where RosterID = " + iRosterID;

								userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

								if(userReader.Read())
								{
									iCourseID = (int) userReader["CourseID"];
									iSyllabusID = (int) userReader["SyllabusID"];
									iCalendarID = (int) userReader["CalendarID"];
									iStyleID = (int) userReader["StyleID"];
								}

								userReader.Close();
							}
						}
					}
					//Otherwise user id is less than zero and thus, this student has been logged on
					//via a portal
					else
					{
						iCourseID = (int) userHash["PortalCourseID"];
						if(iCourseID != 0)
						{
							//Set the syllabus, calendar and style from the course they logged in from
							sSQL = "Select SyllabusID, CalendarID, StyleID from Courses where CourseID = " + iCourseID;

							userReader = SubmitSqlExecuteReader(sSQL, true, userHash);

							if(userReader.Read())
							{
								iSyllabusID = (int) userReader["SyllabusID"];
								iCalendarID = (int) userReader["CalendarID"];
								iStyleID = (int) userReader["StyleID"];
							}

							userReader.Close();
						}
					}
				}
				
				//Clear User's Local Directory Copy of Dynamic files
				string sDir = c.sSerfWebDirectory;
				{
					sDir += "Course" + iCourseID + "\\User" + iUserID;
				}
				SystemRequest systemStuff = new SystemRequest();
				systemStuff.deleteTree(sDir, userHash, responseBodyArrayList);

				//Record this state in States Table
				States stateStuff = new States();
				
				//Record default state in states table and get the token for it
				long lToken = stateStuff.recordStateInfo(iUserID, Request.UserHostAddress, iUserType, iUserType, iCourseID, 
					iSyllabusID, iEventID, iCalendarID, iStyleID, userHash, responseBodyArrayList);

				//Pass token and other values forward in hash table
				//Remove any old pointers to collections of values (which happens in session where
				//more than one user each allocates a collection of session-persistent values)
				userHash.Remove("Token");
				userHash.Add("Token", lToken);
				userHash.Remove("ID");
				userHash.Add("ID", iUserID);
				userHash.Remove("Type");
				userHash.Add("Type", iUserType);
				userHash.Remove("Level");
				userHash.Add("Level", iUserType);
				userHash.Remove("Course");
				userHash.Add("Course", iCourseID);
				userHash.Remove("Syllabus");
				userHash.Add("Syllabus", iSyllabusID);
				userHash.Remove("Event");
				userHash.Add("Event", iEventID);
				userHash.Remove("Calendar");
				userHash.Add("Calendar", iCalendarID);
				userHash.Remove("Style");
				userHash.Add("Style", iStyleID);

				//Fill the hash with compact disc info
				string sCD = GetCdInfo(userHash);
				userHash.Remove("CD");
				userHash.Add("CD", sCD);

				//Instructors and system administrators
				//need the copy and paste settings
				if(iUserType < 4)
				{
					TransferCopyAndPasteSettingsToUserHash(userHash);
				}

				//Find out if the logged in style/ logged in level wants a frameset
				string sFrames = GetFramesetForStyle(iStyleID, userHash, responseBodyArrayList);

				//If there is a frame specification then the browser will get a frameset
				if(sFrames != "" && iUserType > 4)
				{
					AppendHtmlText("", c.NOCOLOR, userHash, sFrames, false, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
				}
				else
				{
					LogonResponse(iStyleID, userHash, sURL, responseBodyArrayList);
				}
			}
			//Handle the case of being unable to find record of request
			else
			{
				//Handle the case of being unable to find record of request
				if(sRedirect.Length < 7)
				{
					//START of logon form request steps---------------
					//Clear all properties of user's hash except session variables
					ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);

					//Fill user hash with critical style parameter keys and values
					States s = new States();
					s.FillHashWithCriticalStyleValues(userHash);
			
					//Fill User hash with style parameters from the "dummy" style of zero
					FillHashWithStyleParameters(0, userHash, userHash);
			
					//Start html generation
					BeginHtmlFile(responseBodyArrayList, false, userHash);

					//Suppress whatever components are set to be suppressed at logon session
					SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
					SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
					SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
					
					string sHyperlink;
					sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?HomePage";

					BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);
			
					//Display menu bar if one is specified in the style
					AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
					//Display banner if one is specified in the style
					AppendHtmlBanner(userHash, 0, responseBodyArrayList);
			
					//Show form to gather serfname and password
					sMessage = GetTranslatedOrDefaultText(c.TRANS_LogonNotRecognized, userHash,  responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
					AppendHtmlLogonForm(true, userHash, responseBodyArrayList);
			
					//Tell browser it is the end of the file
					ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
					//END of logon form request steps---------------
				}
				//Bounce user out to another site with an appropriate ticket number if they could not be found
				else
				{
					RedirectUserToAnotherScreen(sRedirect, userHash, responseBodyArrayList);
				}
				return;
			}
		}

		public void LogonFramesetResponse(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//Get the logged in style and from there do the frameset response
			int iCurrentStyle = -1;
			if(userHash.ContainsKey("Style"))
			{
				iCurrentStyle = (int) userHash["Style"];
			}

			//Forge a url variable for student's (or system's) previous record
			string sURL = "";
			
			//Perform the required logon
			LogonResponse(iCurrentStyle, userHash, sURL, responseBodyArrayList);
		}

		public void LogonResponse(int iCurrentStyle, Hashtable userHash, string sAlreadyRunningAtURL, ArrayList responseBodyArrayList)
		{
			//Create a state instance
			States s = new States();

			//Fill User hash with style parameters from the current style
			FillHashWithStyleParameters(iCurrentStyle, userHash, userHash);

			//Start html generation
			BeginHtmlFile(responseBodyArrayList, false, userHash);
			
			//Display menu bar if one is specified in the style
			AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
			
			//Display banner if one is specified in the style
			AppendHtmlBanner(userHash, 1, responseBodyArrayList);
			
			//Start overall controlling table to surround all content
			BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);

			//Display any course message found
			DisplayCourseBroadcastMessage(userHash, responseBodyArrayList);
			
			//If Sender sent in the already running url param and authentication method is set as
			//leaving a user session persistent, then show warning that there is an already running process
			//under the user's URL host 
			if( (sAlreadyRunningAtURL.Length != 0) && (c.iAuthentication != c.AUTHENTICATEbyUSERID) )
			{
				AppendHtmlAlreadyRunningWarning(sAlreadyRunningAtURL, true, userHash, responseBodyArrayList);
			}

			Calendars calendarStuff = new Calendars();
			calendarStuff.displayTriggeredPersonalCalendarDates(userHash, responseBodyArrayList);

			//Fill the hash if possible with module status values, then module parameters and section parameters
			//peculiar to these discovered module and module section numbers
			bool bHasModule = false;
			int iModuleType = -1;
			Exam examStuff = new Exam();
			
			//Attempt to get module status values
			bHasModule = examStuff.fillHashWithModuleStatusValues(userHash);

			//If valid module status values were transferred into the user's hash
			if(bHasModule)
			{
				//Get module value
				int iModuleID = (int) userHash["ModuleID"];

				//Fill user hash with the parameters pertaining to this module id, rigorously
				bHasModule = examStuff.fillHashWithModuleParameters(iModuleID, userHash);

				if(bHasModule)
				{
					//Get module section value in next-postion normal reader-friendly form
					int iModuleSection = (int) userHash["ModuleSection"];

					//Fill user hash with the parameters pertaining to this module section id, rigorously
					bHasModule = examStuff.fillHashWithModuleSectionParameters(iModuleID, iModuleSection+1, userHash, responseBodyArrayList);

					if(bHasModule)
					{
						if(userHash.ContainsKey("ModuleType"))
						{
							int iTemp1 = (int) userHash["ModuleType"];
							iModuleType = iTemp1;
						}
						else
						{
							bHasModule = false;
						}
					}
				}
			}

			//Get type of user just logged on
			int iUserType = (int) userHash["Type"];

			//Get record number of user just logged in
			int iUserID = (int) userHash["ID"];

			//If User is a Student...
			if(iUserType == 5)
			{
				//If module resume has not been canceled by user... 
				if(bHasModule && iModuleType == c.MODULE_TYPE_SURVEY)
				{
					string sResumeSurveyOnLogin = (string) userHash["ResumeSurveyOnLogin"];
					//If we should not be resuming a survey
					if(sResumeSurveyOnLogin != null && sResumeSurveyOnLogin.ToLower().Equals("no"))
					{
						//Disable the resume button
						bHasModule = false;

						//Remove information about the active (resumeable) module provided above from user's users table character columns
						examStuff.deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);

						//Reload module status values in the hash
						examStuff.fillHashWithModuleStatusValues(userHash);
					}
				}

				//If module resume has not been canceled by user... 
				if(bHasModule && iModuleType == c.MODULE_TYPE_STRAND)
				{
					string sResumeStrandOnLogin = (string) userHash["ResumeStrandOnLogin"];
					//If we should not be resuming a strand
					if(sResumeStrandOnLogin != null && sResumeStrandOnLogin.ToLower().Equals("no"))
					{
						//Disable the resume button
						bHasModule = false;

						//Remove information about the active (resumeable) module provided above from user's users table character columns
						examStuff.deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);

						//Reload module status values in the hash
						examStuff.fillHashWithModuleStatusValues(userHash);
					}
				}

				//If module resume has still not been canceled by user... 
				if(bHasModule)
				{
					if(iModuleType == c.MODULE_TYPE_STRAND)
					{
						examStuff.resumeModule(userHash, responseBodyArrayList);
					}
					else
					{
						//Display thier message about interrupted process
						examStuff.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
						AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
					}
				}
				//If module resume has still not been canceled by user, or could not be checked due to bad record fields...
				else
				{
					//Create a new syllabus to do menu display
					Syllabus syllabusStuff = new Syllabus();

					//Grab logon resume param
					string sLogonResume = (string) userHash["LogonResume"];
					if(sLogonResume != null)
					{
						if(sLogonResume.ToLower().Equals("yes") || sLogonResume.ToLower().Equals("true"))
						{
							//Grab event position from user table
							int iLogonEventPosition = GetEventPositionFromUsersTable(iUserID, userHash, responseBodyArrayList);

							//Show user the syllabus menu, positioned at the event that was last viewed
							syllabusStuff.viewSyllabus(5, (iLogonEventPosition+1), null, userHash, responseBodyArrayList);
						}
						else
						{
							//Show the syllabus menu, positioned at the beginning of all events      
							syllabusStuff.viewSyllabus(2, 0, null, userHash, responseBodyArrayList);
						}
					}
					else
					{
						//Show the syllabus menu, positioned at the beginning of all events      
						syllabusStuff.viewSyllabus(2, 0, null, userHash, responseBodyArrayList);
					}

					//Display options which cause other HTML pages to display
					
					AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
					
					AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				}
			}
			//If user is faculty, assistant or administrator
			else
			{
				//If module resume has still not been canceled by user... 
				if(bHasModule)
				{
					//Display thier message about interrupted process
					examStuff.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
				}

				//Provide simple title message with options beneath it
				string sTemp = GetTranslatedOrDefaultText(c.TRANS_LogonSerfSystemOptions, userHash,  responseBodyArrayList);
				if(iUserType == 2)
				{
					sTemp = GetTranslatedOrDefaultText(c.TRANS_LogonSerfAdministratorOptions, userHash,  responseBodyArrayList);
				}
				else if(iUserType == 3)
				{
					sTemp = GetTranslatedOrDefaultText(c.TRANS_LogonSerfInstructorOptions, userHash,  responseBodyArrayList);
				}
				else if(iUserType == 4)
				{
					sTemp = GetTranslatedOrDefaultText(c.TRANS_LogonSerfAssistantOptions, userHash,  responseBodyArrayList);
				}

				AppendHtmlHeading(sTemp, true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			//Finish overall table
			ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

			//Tell browser it is the end of the file (no borders, frames OK)
			ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);

			//Create header (crunch whitespace)
            CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
		}

		public void Logout(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//Get form data
			HttpRequest Request = (HttpRequest) userHash["HttpRequest"];
			string sLogonSwitch = Request["Switch"];
			if(sLogonSwitch == null)
			{
				sLogonSwitch = "";
			}

			//Obtain necessary values out of hash table
			int iUserID = 0;
			if(userHash.ContainsKey("ID"))
			{
				iUserID = (int) userHash["ID"];
			}

			//Delete this user's record from State
			string sSQL = "delete from States where ID = " + iUserID;
			SubmitSQLExecuteNonQuery(sSQL, userHash);

			//While we're at it... delete all records with that URL... even if by some chance
			//they do not contain the same Ids in the Column
			string sURL = "";
			if(userHash.ContainsKey("URL"))
			{
				sURL = (string) userHash["URL"];
			}
			sSQL = "delete from States where URL = " + "'" + (sURL == null ? "" : sURL.Replace("'", "''")) + "'";
			SubmitSQLExecuteNonQuery(sSQL, userHash);

			//Remember the user's current course in the users table
			int iCourseID = -1;
			if(userHash.ContainsKey("Course"))
			{
				iCourseID = (int) userHash["Course"];
			}

			if(iCourseID != -1)
			{
				sSQL = "update Users set CourseID = " + iCourseID + 
					" where UserID = " + iUserID;
				SubmitSQLExecuteNonQuery(sSQL, userHash);
			}


			//Clear User's Local Directory Copy of Dynamic files
            {
                string sDir = c.sSerfWebDirectory;
                {
                        sDir += "Course" + iCourseID + "\\User" + iUserID;
                }

                SystemRequest systemStuff = new SystemRequest();
                systemStuff.deleteTree(sDir, userHash, responseBodyArrayList);
            }

			//If user clicked the switch style button then display a special screen
			bool bSwitch = false;
			int iSwitchValue;
			if(sLogonSwitch.Length > 0 && Int32.TryParse(sLogonSwitch, out iSwitchValue))
			{
				sSQL = "select * from Portals where Parameter = 2 and Value = " + iSwitchValue;

				object xTemp = SubmitSqlExecuteScalar(sSQL, userHash);
				if(xTemp != null)
				{
					bSwitch = true;
				}
			}

			if(sLogonSwitch.Length == 0 || (! bSwitch))
			{
				//Start of logon form section---------------

				//Clear all properties of user's hash except session variables
				ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);

				//Fill user hash with critical style parameter keys and values
				FillHashWithCriticalStyleValues(userHash);
				States s = new States();
			
				//Fill User hash with style parameters from the "dummy" style of zero
				FillHashWithStyleParameters(0, userHash, userHash);
			
				//Start html generation
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?HomePage";
				
				BeginHtmlForm("post", c.bCenteringDueToSidebar, sHyperlink, responseBodyArrayList);
			
				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

				//Show any logon message found
				DisplayLogonBroadcastMessage(userHash, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);
			
				//Show form to gather serfname and password
				AppendHtmlLogonForm(true, userHash, responseBodyArrayList);

				//Tell browser it is the end of the file (no borders, no frames)
				ConcludeHtmlFile(true, c.bCenteringDueToSidebar, 3, userHash, responseBodyArrayList);

				//Create header (crunch whitespace)
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				//End of logon form section---------------
				return;
			}
			else
			{
				//Record this state in States Table
				int iSyllabusID = 0;
				int iCalendarID = 0;
				int iEventID = 0;
				int iNewCourseID = Convert.ToInt16(sLogonSwitch);
				int iStyleID = 0;
				sSQL = "Select SyllabusID, CalendarID, StyleID from Courses where CourseID = " + iNewCourseID;

				SqlDataReader myReader = SubmitSqlExecuteReader(sSQL, true, userHash);

				if(myReader.Read())
				{
					iSyllabusID = (int) myReader["SyllabusID"];
					iCalendarID = (int) myReader["CalendarID"];
					iStyleID = (int) myReader["StyleID"];
				}

				myReader.Close();

				int iNewType = 5;
				int iNewLevel = iNewType;
				States stateStuff = new States();
		
				long lToken = stateStuff.recordStateInfo(iUserID, Request.UserHostAddress, iNewType, iNewLevel,
					iNewCourseID, iSyllabusID, iEventID, iCalendarID, iStyleID, userHash, responseBodyArrayList);

				//Pass token and other values forward in hash table
				//Remove any old pointers to collections of values (which happens in session where
				//more than one user each allocates a collection of session-persistent values)
				userHash.Remove("Token");
				userHash.Add("Token", lToken);
				userHash.Remove("ID");
				userHash.Add("ID", iUserID);
				userHash.Remove("Type");
				userHash.Add("Type", iNewType);
				userHash.Remove("Level");
				userHash.Add("Level", iNewLevel);
				userHash.Remove("Course");
				userHash.Add("Course", iNewCourseID);
				userHash.Remove("Syllabus");
				userHash.Add("Syllabus", iSyllabusID);
				userHash.Remove("Event");
				userHash.Add("Event", iEventID);
				userHash.Remove("Calendar");
				userHash.Add("Calendar", iCalendarID);
				userHash.Remove("Style");
				userHash.Add("Style", iStyleID);

				//Fill the hash with compact disc info
				string sCD = GetCdInfo(userHash);
				userHash.Remove("CD");
				userHash.Add("CD", sCD);


				//Go to home menu
				//Forge a url variable for student's (or system's) previous record
				string sURL2 = "";

				//Instructors and system administrators
				//need the copy and paste settings
				if(iNewType < 4)
				{
					TransferCopyAndPasteSettingsToUserHash(userHash);
				}

				//Find out if the logged in style/ logged in level wants a frameset
				string sFrames = GetFramesetForStyle(iStyleID, userHash, responseBodyArrayList);

				//If there is a frame specification then the browser will get a frameset
				if(sFrames != "" && iNewType > 4)
				{
					AppendHtmlText("", c.NOCOLOR, userHash, sFrames, false, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
				}
				else
				{
					LogonResponse(iStyleID, userHash, sURL2, responseBodyArrayList);
				}
			}
		}

		public void DisplayTicketForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			BeginHtmlFile(responseBodyArrayList, false, userHash);

			//Suppress whatever components are set to be suppressed at logon session
			SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

			string sHyperlink;
			sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";

			BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);
			
			//Display menu bar if one is specified in the style
			AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
			//Display banner if one is specified in the style
			AppendHtmlBanner(userHash, 0, responseBodyArrayList);

			//Display the form bound in HTML
			DisplayTicketFormGuts("", "", "", userHash, responseBodyArrayList);
			
			//Tell browser it is the end of the file
			ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

			//Create header
			CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		}

		public void DisplayTicketFormGuts(string sFirstNameSeeder, string sLastNameSeeder, string sTicketSeeder, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sColor = (string) userHash["FillColor1"];
			string sColorY = (string) userHash["FillColor2"];
			string sMessage = "";

			//Show form to gather ticket
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationHeading, userHash,  responseBodyArrayList);
			AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColorY, responseBodyArrayList);

			string sHtml = "<tr><td>" + "\r";
			responseBodyArrayList.Add(sHtml);
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationInstructions1, userHash,  responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColor, responseBodyArrayList);

			//First row of cells
			BeginHtmlTableRow(responseBodyArrayList);

			//First cell of 1st row
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

			//First Field
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationFirstNamePrompt, userHash,  responseBodyArrayList);
			AppendHtmlField(sMessage, 1, "FirstName", sFirstNameSeeder, 12, 20, true, responseBodyArrayList);

			//Second Field
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationLastNamePrompt, userHash,  responseBodyArrayList);
			AppendHtmlField(sMessage, 1, "LastName", sLastNameSeeder, 24, 30, true, responseBodyArrayList);

			sHtml = "</td></tr></table></center>";
			responseBodyArrayList.Add(sHtml);

			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationInstructions2, userHash,  responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColor, responseBodyArrayList);

			//First row of cells
			BeginHtmlTableRow(responseBodyArrayList);

			//First cell of 1st row
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

			//First Field
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationTicketPrompt, userHash,  responseBodyArrayList);
			AppendHtmlField(sMessage, 2, "Ticket", sTicketSeeder, 32, 80, true, responseBodyArrayList);

			//Display Submit Button
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketValidationSubmitButtonLabel, userHash,  responseBodyArrayList);
			AppendHtmlSubmitButton(sMessage, false, responseBodyArrayList);

			sHtml = "</td></tr></table></center>";
			responseBodyArrayList.Add(sHtml);

			//Finish content block
			sHtml = "</td></tr>" + "\r";
			responseBodyArrayList.Add(sHtml);

			//Done with main buttons and displaying button
			ConcludeHtmlTable(responseBodyArrayList, true);
		}

		public void TicketValidation(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//Get form data
			string sMessage = "";

			HttpRequest Request = (HttpRequest) userHash["HttpRequest"];
			string sFirstName = Request["FirstName"];
			string sLastName = Request["LastName"];
			string sTicket = Request["Ticket"];

			//If incomplete form was sent then just reload form
			if(sFirstName == null || sFirstName.CompareTo("") == 0 ||
				sLastName == null || sLastName.CompareTo("") == 0 ||
				sTicket == null || sTicket.CompareTo("") == 0)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user ticket was not valid
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNotValidatedHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNotValidatedIncompleteForm, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);


				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";

				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

				//Allow user to try again with seeded field values
				AppendHtmlDivider(3, userHash, responseBodyArrayList);
				DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
                
                //Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}


			//Get data by searching users table
            string sSQL = "Select FirstName, LastName, SerfName" +
				" from Users" +
				" where Ticket = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'";

			SqlDataReader myReader = SubmitSqlExecuteReader(sSQL, true, userHash);

			string sRefFirstName = "";
			string sRefLastName = "";
			string sRefSerfName = "";
			bool bNotFound = true;
			if(myReader != null)
			{
				if(myReader.Read())
				{
					bNotFound = false;

					//Obtain record values from reference table to be used with user inputs
					sRefFirstName = (string) myReader["FirstName"];
					if(sRefFirstName != null)
					{
						sRefFirstName = sRefFirstName.Trim();
					}
					else
					{
						sRefFirstName = "";
					}
					sRefFirstName = ConvertHtmlHexCodesToChars(sRefFirstName, false);
					
					sRefLastName = (string) myReader["LastName"];
					if(sRefLastName != null)
					{
						sRefLastName = sRefLastName.Trim();
					}
					else
					{
						sRefLastName = "";
					}
					sRefLastName = ConvertHtmlHexCodesToChars(sRefLastName, false);
					
					sRefSerfName = (string) myReader["SerfName"];
					if(sRefSerfName != null)
					{
						sRefSerfName = sRefSerfName.Trim();
					}
					else
					{
						sRefSerfName = "";
					}
					sRefSerfName = ConvertHtmlHexCodesToChars(sRefSerfName, false);
				}
				myReader.Close();
			}

			//Also check for stripped hyphens version of ticket
			if(bNotFound && sTicket.Length == 11)
			{
				if(sTicket[3] == '-' && sTicket[6] == '-')
				{
					string sStrippedTicket = sTicket.Substring(0,3) + sTicket.Substring(4,2) + sTicket.Substring(7);
	
					int iFoundChr = sStrippedTicket.IndexOf('-');
					//If there is no hyphen in this substitute
					if(iFoundChr == -1)
					{
						//Get data by searching users table
						sSQL = "Select FirstName, LastName, SerfName" +
							" from Users" +
							" where Ticket = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sStrippedTicket) + "'";

						myReader = SubmitSqlExecuteReader(sSQL, true, userHash);

						sRefFirstName = "";
						sRefLastName = "";
						sRefSerfName = "";
						bNotFound = true;
						if(myReader != null)
						{
							if(myReader.Read())
							{
								bNotFound = false;

								//Obtain record values from reference table to be used with user inputs
								sRefFirstName = (string) myReader["FirstName"];
								if(sRefFirstName != null)
								{
									sRefFirstName = sRefFirstName.Trim();
								}
								else
								{
									sRefFirstName = "";
								}
								sRefFirstName = ConvertHtmlHexCodesToChars(sRefFirstName, false);
								
								sRefLastName = (string) myReader["LastName"];
								if(sRefLastName != null)
								{
									sRefLastName = sRefLastName.Trim();
								}
								else
								{
									sRefLastName = "";
								}
								sRefLastName = ConvertHtmlHexCodesToChars(sRefLastName, false);
								
								sRefSerfName = (string) myReader["SerfName"];
								if(sRefSerfName != null)
								{
									sRefSerfName = sRefSerfName.Trim();
								}
								else
								{
									sRefSerfName = "";
								}
								sRefSerfName = ConvertHtmlHexCodesToChars(sRefSerfName, false);
							}
							myReader.Close();
						}
					}
				}
			}
			
			//If ticket could not be found
			if(bNotFound)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user ticket was not valid
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNotValidatedHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNotValidatedInvalidTicket, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";
				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

				//Allow user to try again with seeded field values
				AppendHtmlDivider(3, userHash, responseBodyArrayList);
				DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}

			//If first name typed by user does not check
			if(sFirstName.ToLower().CompareTo(sRefFirstName.ToLower()) != 0)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user first name didn't match
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketName1DoesNotMatchHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketDoesNotMatchText, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";
				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

				//Allow user to try again with seeded field values
				AppendHtmlDivider(3, userHash, responseBodyArrayList);
				DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}

			//If last name typed by user does not check
			if(sLastName.ToLower().CompareTo(sRefLastName.ToLower()) != 0)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user last name didn't match
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketName2DoesNotMatchHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketDoesNotMatchText, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";
				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

				//Allow user to try again with seeded field values
				AppendHtmlDivider(3, userHash, responseBodyArrayList);
				DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}

			//Both first and last name did check!!
			//But is the user already validated with their ticket number?
			//If so, then find out if they already have a serf name...
			if(sRefSerfName.CompareTo("") != 0)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user ticket was already used
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketAlreadyUsedHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketAlreadyUsedText, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";
				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

				//Allow user to try again with seeded field values
				AppendHtmlDivider(3, userHash, responseBodyArrayList);
				DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}
			//...if not, bring up the page to update Serfname and Password
			else
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?UserSelectedNameAndPassword";

				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);
			
				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Show form to gather serfname and password
				DisplaySelectSerfNameAndPasswordGuts(1, "", sTicket, "", "", userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}
		}

		public void DisplaySelectSerfNameAndPasswordGuts(
			int iPurpose,
			string sSerfNameSeeder,
			string sTicket,
			string sDemoRequest,
			string sDemoCourseName,
			Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sColor = (string) userHash["FillColor1"];
			string sColorY = (string) userHash["FillColor2"];
			string sMessage = "";

			int iNull = 1;
			int iDemo = 2;
			int iAuthor = 3;

			//Show form to gather ticket
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSelectNameAndPasswordHeading, userHash,  responseBodyArrayList);
			AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

			//Begin outer table of tables
			BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColorY, responseBodyArrayList);

			//Begin content block at left margin
			string sHtml = "<tr><td>" + "\r";
			responseBodyArrayList.Add(sHtml);

			//Display text according to purpose of visit
			if(iPurpose == iNull)
			{
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSelectNameAndPasswordStandard, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
			}
			else if(iPurpose == iDemo)
			{
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSelectNameAndPasswordDemoPre, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
				sMessage = "<i>" + sDemoRequest + "</i>.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSelectNameAndPasswordDemoPost, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
			}
			else if(iPurpose == iAuthor)
			{
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSelectNameAndPasswordAuthorPre, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
				sMessage = "<i>" + sDemoCourseName + "</i>.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSelectNameAndPasswordAuthorPost, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
			}

			//Build serf name sub-block
			BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColor, responseBodyArrayList);

			//First row of cells
			BeginHtmlTableRow(responseBodyArrayList);

			//First cell of 1st row
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

			//First Field
			AppendHtmlField("Serf Name", 1, "SerfName", sSerfNameSeeder, 20, 50, true, responseBodyArrayList);

			sHtml = "</td></tr></table></center>";
			responseBodyArrayList.Add(sHtml);

			//Build password fields sub-block
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketTypeChosenPassword, userHash,  responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColor, responseBodyArrayList);

			//First row of cells
			BeginHtmlTableRow(responseBodyArrayList);

			//First cell of 1st row
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

			//Fields
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPasswordPrompt, userHash,  responseBodyArrayList);
			AppendHtmlField(sMessage, 2, "Password1", "", 16, 16, true, responseBodyArrayList);
			AppendHtmlField(sMessage, 2, "Password2", "", 16, 16, true, responseBodyArrayList);

			sHtml = "</td></tr></table></center>";
			responseBodyArrayList.Add(sHtml);

			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketRememberPassword, userHash,  responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);


			//Keep the button close to the password fields
			AppendHtmlCenterStartTag(responseBodyArrayList);

			//Display name of button
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPasswordButtonName, userHash,  responseBodyArrayList);
			AppendHtmlSubmitButton(sMessage, false, responseBodyArrayList);

			//Send along ticket number hidden field
			AppendHtmlField(null, 3, "Ticket", sTicket, 0, 0, false, responseBodyArrayList);

			//Send along purpose number hidden field
			string sPurpose = "" + iPurpose;
			AppendHtmlField(null, 3, "Purpose", sPurpose, 0, 0, false, responseBodyArrayList);

			//Send along demo request hidden field
			AppendHtmlField(null, 3, "DemoRequest", sDemoRequest, 0, 0, false, responseBodyArrayList);

			//Send along demo course name hidden field
			AppendHtmlField(null, 3, "DemoCourseName", sDemoCourseName, 0, 0, false, responseBodyArrayList);
			AppendHtmlCenterStopTag(responseBodyArrayList);
			

			//Finish content block
			sHtml = "</td></tr>" + "\r";
			responseBodyArrayList.Add(sHtml);

			//Done with main buttons and displaying button
			ConcludeHtmlTable(responseBodyArrayList, true);
		}

		public void UserSelectedNameAndPassword(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//Get form data
			string sMessage = "";

			HttpRequest Request = (HttpRequest) userHash["HttpRequest"];
			string sSerfName = Request["SerfName"];
			string sPassword1 = Request["Password1"];
			string sPassword2 = Request["Password2"];
			string sTicket = Request["Ticket"];
			string sPurpose = Request["Purpose"];
			string sDemoRequest = Request["DemoRequest"];
			string sDemoCourseName = Request["DemoCourseName"];

			int iPurpose = Convert.ToInt32(sPurpose);

			//If incomplete form was sent then just reload form
			if(sPassword1 == null || sPassword1.CompareTo("") == 0 ||
				sPassword2 == null || sPassword2.CompareTo("") == 0 ||
				sSerfName == null || sSerfName.CompareTo("") == 0)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user that their serf name and/or password selection was not accepted
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPasswordNotAcceptedHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPasswordNotAcceptedIncomplete, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
				
				int iNull = 1;
				if(iPurpose == iNull)
				{
					sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPleaseScrollTryAgain, userHash,  responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
					
					//End quote section
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

					string sHyperlink;
					sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?TicketValidation";

					BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

					AppendHtmlDivider(3, userHash, responseBodyArrayList);
					DisplayTicketFormGuts("", "", "", userHash, responseBodyArrayList);
				}
				else
				{
					//Warn user that they need to click back to try again
					sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPleaseClickBackTryAgain, userHash,  responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

					//End quote section
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				}
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}


			//If the two passwords to not check
			if(sPassword1.CompareTo(sPassword2) != 0)
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user that their serf name and/or password selection was not accepted
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPasswordNotAcceptedHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketPasswordNotAcceptedNotMatching, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				string sHyperlink;
				sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?UserSelectedNameAndPassword";

				BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

				//Allow user to try again with seeded field values
				AppendHtmlDivider(3, userHash, responseBodyArrayList);
				DisplaySelectSerfNameAndPasswordGuts(iPurpose, sSerfName, sTicket, sDemoRequest, sDemoCourseName, userHash, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}

			//If serf name is already used
			//Get data by searching users table
            string sSQL = "Select * from Users" +
				" where Serfname = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'";

			SqlDataReader myReader = SubmitSqlExecuteReader(sSQL, true, userHash);

			if(myReader != null)
			{
				if(myReader.Read())
				{
					BeginHtmlFile(responseBodyArrayList, false, userHash);

					//Suppress whatever components are set to be suppressed at logon session
					SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
					SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
					SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

					//Display menu bar if one is specified in the style
					AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
					//Display banner if one is specified in the style
					AppendHtmlBanner(userHash, 0, responseBodyArrayList);

					//Notify user that their serf name wasn't unique
					sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSerfNameNotUniqueHeading, userHash,  responseBodyArrayList);
					AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

					//Start quote section
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

					sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketSerfNameNotUniqueText, userHash,  responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

					//End quote section
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

					string sHyperlink;
					sHyperlink = "http://" + c.sMyIPAddress + "/Default.aspx?UserSelectedNameAndPassword";

					BeginHtmlForm("post", true, sHyperlink, responseBodyArrayList);

					//Allow user to try again with their password but a new serfname
					AppendHtmlDivider(3, userHash, responseBodyArrayList);
					DisplaySelectSerfNameAndPasswordGuts(iPurpose, sSerfName, sTicket, sDemoRequest, sDemoCourseName, userHash, responseBodyArrayList);
			
					//Tell browser it is the end of the file
					ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

					//Create header
                    CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

					return;
				}
				myReader.Close();
			}
			else
			{
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				//Suppress whatever components are set to be suppressed at logon session
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				//Display menu bar if one is specified in the style
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
				//Display banner if one is specified in the style
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				//Notify user that their serf name and/or password selection was not accepted
				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNameProblemHeading, userHash,  responseBodyArrayList);
				AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

				//Start quote section
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNameProblemText, userHash,  responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

				//End quote section
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			
				//Tell browser it is the end of the file
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

				//Create header
                CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

				return;
			}

			//Update the user record with a valid choice that is not used already
			sSQL = "update Users set SerfName = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'" +
				", Password = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sPassword1) + "'" +
				" where Ticket = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'" +
				" and (SerfName is null or LTRIM(RTRIM(SerfName)) = '')";
			int iAffected = SubmitSQLExecuteNonQuery(sSQL, userHash);

			//If there really was no record then...
			if(iAffected == 0)
			{
				//...Then maybe there are stripped hyphens in the ticket...
				if(sTicket.Length == 11)
				{
					if(sTicket[3] == '-' && sTicket[6] == '-')
					{
						string sStrippedTicket = sTicket.Substring(0,3) + sTicket.Substring(4,2) + sTicket.Substring(7);
	
						int iFoundChr = sStrippedTicket.IndexOf('-');
						//If there is no hyphen in this substitute
						if(iFoundChr == -1)
						{
							//...try to update again
							sSQL = "update Users set SerfName = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'" +
								", Password = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sPassword1) + "'" +
								" where Ticket = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sStrippedTicket) + "'" +
								" and (SerfName is null or LTRIM(RTRIM(SerfName)) = '')";
							iAffected = SubmitSQLExecuteNonQuery(sSQL, userHash);
						}
					}
				}

				//...Then really handle problem
				if(iAffected == 0)
				{
					BeginHtmlFile(responseBodyArrayList, false, userHash);

					//Suppress whatever components are set to be suppressed at logon session
					SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
					SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
					SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

					//Display menu bar if one is specified in the style
					AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
					//Display banner if one is specified in the style
					AppendHtmlBanner(userHash, 0, responseBodyArrayList);

					//Notify user that something was wrong and they were unable to be preregistered
					sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNameProblemRegisteringHeading, userHash,  responseBodyArrayList);
					AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

					//Start quote section
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

					sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNameProblemRegisteringText, userHash,  responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);

					//End quote section
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			
					//Tell browser it is the end of the file
					ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

					//Create header
                    CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

					return;
				}
			}

			//--START if Ticket User is being allowed to logon for the first time
			//--the new serfname and password have been set
			//Clear all properties of user's hash except session variables
			ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);

			//Fill user hash with critical style parameter keys and values
			FillHashWithCriticalStyleValues(userHash);
			States s = new States();
			
			//Fill User hash with style parameters from the "dummy" style of zero
			FillHashWithStyleParameters(0, userHash, userHash);
			
			//Start html generation
			BeginHtmlFile(responseBodyArrayList, false, userHash);

			//Suppress whatever components are set to be suppressed at logon session
			SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
					
			string sHyperlink2;
			{
				sHyperlink2 = "http://" + c.sMyIPAddress + "/Default.aspx?HomePage";
			}

			BeginHtmlForm("post", true, sHyperlink2, responseBodyArrayList);
			
			//Display menu bar if one is specified in the style
			AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
			
			//Display banner if one is specified in the style
			AppendHtmlBanner(userHash, 0, responseBodyArrayList);
			
			//Show form to gather serfname and password
			sMessage = GetTranslatedOrDefaultText(c.TRANS_TicketNamePasswordAccepted, userHash,  responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
			AppendHtmlLogonForm(true, userHash, responseBodyArrayList);
			
			//Tell browser it is the end of the file
			ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);

			//Create header
            CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
			//-- END if Ticket User is being allowed to logon for the first time
		}

		//Find out if the logged in style/ logged in level wants a frameset - for page 1
		public string GetFramesetForStyle(int iCurrentStyle, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//Work variable
			string sFrames = "";

			//Find out if the logged in style wants a frameset
			string sSQL = "Select Value from Styles" +
				" where StyleID = " + iCurrentStyle +
				" and Parameter = " + "'Frameset'";

			object oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
			if(oTemp != null)
			{
				sFrames = (string) oTemp;
				sFrames = sFrames.Trim();
			}
			//Could be a long value stored in next table
			if(sFrames.StartsWith("~~file~~"))
			{
				sFrames = GetSegmentsFromLongStringIntoString(sFrames.Substring(8), false, userHash, responseBodyArrayList);
			}

			//Return this to caller
			return sFrames;
		}
	}
}
