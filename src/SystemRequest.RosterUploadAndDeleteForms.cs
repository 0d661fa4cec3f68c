using System;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
	public partial class SystemRequest : Utility
	{
		/*****************************************************
		*                                                    *
		*   Internal methods                                 *
		*                                                    *
		*****************************************************/
		public void createAddStudentToRoster(Hashtable userHash,
											 ArrayList responseBodyArrayList)/*i-o*/
		{
			bool bUserExists = false;
			int iUserID = -1;
			int iExistingUserID = -1;
			int iExistingUserType = -1;
			int iLoop;
			string sFirstName;
			string sLastName;
			string sUserName;
			string sCommand, sWhere;
			object objectID;
			string sTemp;
			string sCurrentFirstName = "";
			string sCurrentLastName = "";
			string sCurrentTicket = "";

			// get the courseID
			int iCourseID = (int) userHash["Course"];

			// get the roster ID for this course
			Roster myRoster = new Roster();
			int iCurrentCourseRosterID = myRoster.getRosterIDforCourse(iCourseID,
																	   userHash,
																	   responseBodyArrayList);

			// get the information submitted in the form request

			System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];
			sFirstName = httpRequest["FirstName"];
			sLastName = httpRequest["LastName"];
			string sTicket = httpRequest["Ticket"];

			// make sure the first name is not missing
			if( (sFirstName == null) || (sFirstName.CompareTo("") == 0))
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified",
											   "The roster was not changed because the First Name field was blank.",
											   "",
											   "Click your browser's Back button to try again.",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// make sure the last name is not missing
			if( (sLastName == null) || (sLastName.CompareTo("") == 0))
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified",
											   "The roster was not changed because the Last Name field was blank.",
											   "",
											   "Click your browser's Back button to try again.",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// make sure the ticket is not missing
			if( (sTicket == null) || (sTicket.CompareTo("") == 0))
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified",
											   "The roster was not changed because the Ticket field was blank.",
											   "",
											   "Click your browser's Back button to try again.",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// check whether this user has the authority to modify this roster

			int iUserType = (int) userHash["Type"];
			int iCurrentUserID = (int) userHash["ID"];
			bool bUnauthorized = true;
			if(iUserType < 3)
			{
				// system staff or administrator

				bUnauthorized = false;
			}
			else
			{
				// all other users

			    // check if this user created the roster

				sWhere = "select * from RosterIndex where RosterID = " + (iCurrentCourseRosterID).ToString();
				sWhere += " and OwnerID = " + (iCurrentUserID).ToString();
				sCommand = sWhere;
				objectID = SubmitSqlExecuteScalar(sCommand,
												  userHash);
				if(objectID != null)
				{
					// this user created or owns the roster

					bUnauthorized = false;
				}
			}

			if(IsUserTeamTeacherInCourse(iCourseID,
									     iCurrentUserID,
								         userHash,
								         responseBodyArrayList))
			{
				// get the owner of the roster; this will
				// enable teaching personnel to take forms for each other

				int iOwnerID = 0;
				sCommand = "select OwnerID from RosterIndex where RosterID = " + (iCurrentCourseRosterID).ToString();
				objectID = SubmitSqlExecuteScalar(sCommand,
												  userHash);
				if(objectID != null)
				{
					iOwnerID = (int) objectID;
				}

				if( IsUserTeamTeacherInCourse(iCourseID,
										      iOwnerID,
											  userHash,
											  responseBodyArrayList))
				{
					bUnauthorized = false;
				}

				// get the identity of an instructor in this course

				int iInstructorID = GetInstructorIDofCourse(iCourseID,
															userHash,
															responseBodyArrayList);

				if(iInstructorID == iOwnerID)
				{
					bUnauthorized = false;
				}
			}

			// if the user is unauthorized, output a message and return

			if(bUnauthorized)
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified",
											   "You cannot add students to this roster",
											   "because you do not own it.",
											   "Contact your Serf administrator if",
											   "you think you should own this roster.",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// check if user already exists
			sCommand = "select UserID, FirstName, LastName, UserType from Users where ";
			sCommand += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'";
			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sCommand,
																 true,
																 userHash);
			if(sqlDataReader != null)
			{
				// check the first row returned by the query
				// there should not be more than one row with this ticket

				if(sqlDataReader.Read())
				{
					// grab the userID

					iExistingUserID = (int) sqlDataReader["UserID"];

					sCurrentFirstName = (string) sqlDataReader["FirstName"];
					if(sCurrentFirstName != null)
					{
						sCurrentFirstName = sCurrentFirstName.Trim();
					}
					else
					{
						sCurrentFirstName = "";
					}

					sCurrentLastName = (string) sqlDataReader["LastName"];
					if(sCurrentLastName != null)
					{
						sCurrentLastName = sCurrentLastName.Trim();
					}
					else
					{
						sCurrentLastName = "";
					}

					iExistingUserType = (short) sqlDataReader["UserType"];

					// mark the user as existing

					bUserExists = true;
				}

				// close the reader since it's not used anymore

				sqlDataReader.Close();
			}

			// if the user already exists, make sure he's a student since
			// this form is for adding students, and output a message.

			if((bUserExists == true) && (iExistingUserType != 5))
			{
				// get the user information

				sTemp = "The user named " + sCurrentFirstName + " " + sCurrentLastName + ",";
				string sTemp2 = "who owns the ticket " + ConvertCriticalCharsToHtmlHexCodes(sTicket) + ",";

				AppendHtmlTotalFeedbackMessage("Roster Not Modified",
											   sTemp,
											   sTemp2,
											   "is not classified as a student, but instead occupies a higher position in the Serf hierarchy.",
											   "You can only add students to your course roster. Click your browser's Back button to try again.",
											   userHash,
											   responseBodyArrayList);

				return;
			}

			// if the user already exists, make sure he doesn't already
			// belong to this roster and output a message if he
			// already does.

			if(bUserExists == true)
			{
				bool bUserAlreadyExistsInThisRoster = false;
				sCommand = "select UserID from Rosters where RosterID = " + iCurrentCourseRosterID.ToString();
				sCommand += " and UserID = " + iExistingUserID.ToString();
				objectID = SubmitSqlExecuteScalar(sCommand,
												  userHash);
				if(objectID != null)
				{
					bUserAlreadyExistsInThisRoster = true;
				}

				if(bUserAlreadyExistsInThisRoster == true)
				{
					sUserName = (iExistingUserID).ToString();
					sUserName = GetUserNameToDisplay(sUserName,
													 userHash,
													 responseBodyArrayList);

					sTemp = "The student named " + sUserName + ",";
					string sTemp2 = "who owns the ticket " + ConvertCriticalCharsToHtmlHexCodes(sTicket) + ",";

					AppendHtmlTotalFeedbackMessage("Roster Not Modified",
												   sTemp,
												   sTemp2,
												   "already belongs to the current course roster,",
												   "so no change was made to the roster.",
												   userHash,
												   responseBodyArrayList);

					return;
				}
			}

			if(bUserExists == false)
			{
				// obtain an identity for the new user
				int iNewUserID = GetIdentityForColumnInTable("Users",
															 "UserID",
															 userHash,
															 responseBodyArrayList);
				if(iNewUserID == 0)
				{
					// getIdentity has already posted an error message
					// to the output response

					return;
				}

				// create the new user with the proper information

				sCommand = "insert into Users values (" +
					       iNewUserID +
					       ", '', '', '" +
						   ConvertCriticalCharsToHtmlHexCodes(sFirstName.ToString()) + "', '" +
						   ConvertCriticalCharsToHtmlHexCodes(sLastName.ToString()) + "'" +
						   ", 5, '', '', '" +
						   ConvertCriticalCharsToHtmlHexCodes(sTicket.ToString()) + "'" +
						   ", 0, 0)";
				iLoop = SubmitSQLExecuteNonQuery(sCommand,
												 userHash);
				if(iLoop == 0)
				{
					AppendHtmlTotalFeedbackMessage("Roster Not Modified",
												   "An error has occured;",
												   "the new student could not be created.",
												   "Please inform your Serf system staff of this problem.",
												   "Click your browser's Back button to try again.",
												   userHash,
												   responseBodyArrayList);
					return;
				}

				// get the ID of the user just created

				sCommand = "select UserID from Users where ";
				sCommand += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'";
				objectID = SubmitSqlExecuteScalar(sCommand,
												  userHash);
				if(objectID != null)
				{
					iUserID = (int) objectID;
				}
			}

			// add the user to the roster

			sCommand = "insert into Rosters values (" + (iCurrentCourseRosterID).ToString() + ", ";
			if(bUserExists != false)
			{
				sCommand += iExistingUserID;
			}
			else
			{
				sCommand += iUserID;
			}
			sCommand += ")";

			iLoop = SubmitSQLExecuteNonQuery(sCommand,
											 userHash);
			if(iLoop == 0)
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified",
											   "An error has occurred.",
											   "The roster was not modified.",
											   "",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// retrieve the user name to display

			sUserName = "";
			if(bUserExists != false)
			{
				sUserName += iExistingUserID;
			}
			else
			{
				sUserName += iUserID;
			}
			sUserName = GetUserNameToDisplay(sUserName,
											 userHash,
											 responseBodyArrayList);

			sTemp = "" + iCurrentCourseRosterID;
			string sRosterTitle = GetRosterTitle(sTemp,
												 userHash,
												 responseBodyArrayList);

			AppendHtmlHeading("Student Added to Roster",
							  true,
							  false,
							  2,
							  userHash,
							  responseBodyArrayList);

			sTemp = "";

			// output the requested information as a feedback message

			BeginHtmlGenericFieldFrame(true,
									   "",
									   7,
									   userHash,
									   responseBodyArrayList);

			sTemp = "The student named " + EscapeHtmlMarkup(ConvertHtmlHexCodesToChars(sUserName, false)) +
						((bUserExists == true) ? "," : "");
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sTemp,
						   true,
						   responseBodyArrayList);

			// output the ticket of an existing student

			if(bUserExists == true)
			{
				sTemp = "who owns the ticket " + ConvertCriticalCharsToHtmlHexCodes(sTicket) + ",";
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   sTemp,
							   true,
							   responseBodyArrayList);
			}

			sTemp = " has been added to roster " + iCurrentCourseRosterID + ": " +
						ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sTemp,
						   true,
						   responseBodyArrayList);

			if(bUserExists == false)
			{
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   "<br>This student did not yet have a logon ticket, so Serf created one.",
							   true,
							   responseBodyArrayList);
			}
			else
			{
				if( (sCurrentFirstName.ToLower().CompareTo(sFirstName.ToLower()) != 0) ||
					(sCurrentLastName.ToLower().CompareTo(sLastName.ToLower()) != 0) )
				{
					sTemp = "<br>Please note that this student's name does not match exactly";
					AppendHtmlText("",
								   c.SCREENTEXTCOLOR,
								   userHash,
								   sTemp,
								   true,
								   responseBodyArrayList);

					sTemp = "the name you entered, which was " + System.Web.HttpUtility.HtmlEncode(sFirstName) + " " + System.Web.HttpUtility.HtmlEncode(sLastName) + ".";
					AppendHtmlText("",
								   c.SCREENTEXTCOLOR,
								   userHash,
								   sTemp,
								   true,
								   responseBodyArrayList);

					AppendHtmlText("",
								   c.SCREENTEXTCOLOR,
								   userHash,
								   "If you think you have enrolled the wrong student, use the",
								   true,
								   responseBodyArrayList);

					sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DropStudentFromRoster\">Drop from Roster</a> option to remove this student from the roster.";
					AppendHtmlText("",
								   c.SCREENTEXTCOLOR,
								   userHash,
								   sTemp,
								   true,
								   responseBodyArrayList);
				}
			}


			sTemp = "<br>Now you can use the <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateAddStudentToRoster\">Add to Roster</a> option to enroll";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sTemp,
						   true,
						   responseBodyArrayList);
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   "another student, or scroll down for other options.",
						   true,
						   responseBodyArrayList);

			// get a concluding border around the generic form

			ConcludeHtmlGenericFieldFrame(true,
										  responseBodyArrayList);

			// finish off
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,
												 userHash,
												 c.bCenteringDueToSidebar,
												 responseBodyArrayList);

			return;
		}

		public void deleteAdministratorForm(Hashtable userHash,                /*i-o*/
											ArrayList responseBodyArrayList)
		{
			displayDeleteUserForm(2,
								  userHash,
								  responseBodyArrayList);
		}

		public void deleteSystemStaffForm(Hashtable userHash,                /*i-o*/
										  ArrayList responseBodyArrayList)
		{
			displayDeleteUserForm(1,
								  userHash,
								  responseBodyArrayList);
		}


		public void displayWebsiteUploadForm(Hashtable userHash,
										     ArrayList responseBodyArrayList)/*i-o*/
		{
			// get some frequently used variables

			int iUserID = (int) userHash["ID"];
			string sTemp;
			sTemp = (string) userHash["ColCellPadding"];
	        if( (sTemp != null) &&
				(sTemp.CompareTo("") != 0) )
			{
                int iColCellPadding = Convert.ToInt32( sTemp );
			}
			string sFeedbackMessage = null;

			// output the form

			BeginHtmlMultipartForm("post",
								   true,
								   "http://" + c.sMyIPAddress + "/Default.aspx?websiteUpload",
								   userHash,
								   responseBodyArrayList);
			AppendHtmlHeading("Upload a File into Serf Web Space",
							  true,
							  false,
							  2,
							  userHash,
							  responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,
									   "",
									   7,
									   userHash,
									   responseBodyArrayList);

			sFeedbackMessage = "To upload a file from your local computer to your Serf Web space,";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			sFeedbackMessage = "type the file's complete drive/path/filename into the box below,";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			sFeedbackMessage = "or click the Browse button to get your computer to help you find the file.";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			sFeedbackMessage = "<input name=\"UploadedFile\" type=\"file\" value=\"\">";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			sFeedbackMessage = "Serf will upload the file into your folder on the Serf server,";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			sFeedbackMessage = "which has the name serfweb\\user" + (iUserID).ToString() + ".";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			sFeedbackMessage = "If you want the file uploaded to a subdirectory of your Serf Web space,";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			sFeedbackMessage = "enter the name of the subdirectory into the following field:";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			AppendHtmlField(/* message to Serf: */ "",
							1,
							/* field name: */ "Directory",
							/* default value for field: */ null,
							48, 256, true,
							responseBodyArrayList);

			sFeedbackMessage = "If the subdirectory does not exist, Serf will create it for you.";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			sFeedbackMessage = "Click the Upload button when you're ready to upload the file.";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			AppendHtmlSubmitButton("Upload",
								   /* do not force it to the
								      right side: */ false,
								   responseBodyArrayList);

			// create the user's web directory, just in case

			string sUserWebDirectory = c.sSerfWebDirectory;
			sUserWebDirectory = sUserWebDirectory + "User" + iUserID + "\\";
			System.IO.Directory.CreateDirectory(sUserWebDirectory);

			// output a link to the user's directory contents, so she can see how her files
			// are organized

			sFeedbackMessage = "You may <a href=\"serfweb\\User" + (iUserID).ToString() + "\">inspect the contents</a> of your Serf Web space.";
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sFeedbackMessage,
						   true,
						   responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,
										  responseBodyArrayList);

			ConcludeHtmlForm(true,
							 responseBodyArrayList);

			// finish off
			AppendHtmlOptionsForUserTypeAndLevel(true,
												 userHash,
												 c.bCenteringDueToSidebar,
												 responseBodyArrayList);
		}

		public void websiteUpload(Hashtable userHash,                 // i-o
								  ArrayList responseBodyArrayList)
		{
			// check the ability of this user to upload a file

			int iCourseID = (int) userHash["Course"];
			int iUserID = (int) userHash["ID"];

			Records myRecords = new Records();
			if(!myRecords.isThisUserPermittedAccessToGradesInCourse(iCourseID,
																    userHash,
																    responseBodyArrayList))
			{
				AppendHtmlTotalFeedbackMessage("Access to Web Space Denied",
											   "You are not authorized to upload files to the Web space for this course.",
											   "If you think you should be, consult your Serf system staff.",
											   "",
											   "",
											   userHash,
											   responseBodyArrayList);

				return;
			}

			string sFeedbackMessage = "";

			System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];
			string sDirectory = httpRequest["Directory"];
			System.Web.HttpPostedFile postedFile = httpRequest.Files["UploadedFile"];

			// make sure the given filename is not missing
			string sFileName = (postedFile != null) ? postedFile.FileName : null;
			if( (sFileName == null) || (sFileName.CompareTo("") == 0) )
			{
				AppendHtmlTotalFeedbackMessage("File Not Uploaded",
											   "The file was not uploaded because the filename field was empty.",
											   "",
											   "",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// check to make sure the file size is less than the server
			// administrator's max file size allowance

			if(postedFile.InputStream.Length > c.iMaxUploadFileSize)
			{
				sFeedbackMessage = "The maximum size permitted on this server is " + c.iMaxUploadFileSize + " bytes.";
				AppendHtmlTotalFeedbackMessage("File Is Too Large",
											   "You cannot upload this file because your file is too large.",
											   sFeedbackMessage,
											   "You need to reduce the size of the file, or talk with your system administrator",
											   "about what to do, since the file is too big right now.",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// check to make sure the feature is enabled on this server

			if(c.bAllowWebsiteUploads == false)
			{
				AppendHtmlTotalFeedbackMessage("File Uploads Not Allowed",
											   "The ability to upload files has been disabled on this server.",
											   "If you think it should be permitted, contact your Serf system administrator.",
											   "",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// keep the filename with its complete path as used by the client

			string sOriginalFileName = sFileName;

			// create the user's web directory in case its not there.

			string sDestinationPath = c.sSerfWebDirectory;
			sDestinationPath = sDestinationPath + "User" + iUserID + "/";
			System.IO.Directory.CreateDirectory(sDestinationPath);
			string sUserWebFolder = sDestinationPath;

			// check to make sure the user has uploaded an amount of data
			// less than or equal to the currently configured server limit on
			// the number of uploaded bytes per author

			long lBytesUploadedSoFar = getBytesUploadedByCurrentUserSoFar(userHash,
																		  responseBodyArrayList);
			if(lBytesUploadedSoFar > c.iMaxUploadBytesPerAuthor)
			{
				sFeedbackMessage = "The current limit on this server is " + c.iMaxUploadBytesPerAuthor + " bytes.";
				AppendHtmlTotalFeedbackMessage("File Upload Limit Exceeded",
											   "You have exceeded the maximum number of bytes allowed for authors",
											   "to upload on this server.  Try deleting some of the files you no longer need.",
											   sFeedbackMessage,
											   "If you think the limit should be increased, contact your Serf system administrator.",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// make sure the subdirectory stays within the user's Web space

			if( (sDirectory.Trim().Length > 0) &&
				!IsPathInsideFolder(sUserWebFolder + sDirectory.Trim().TrimStart('/', '\\'), sUserWebFolder) )
			{
				AppendHtmlTotalFeedbackMessage("File Not Uploaded",
											   "The file was not uploaded because the subdirectory is not inside your Serf Web space.",
											   "",
											   "Click your browser's Back button to try again.",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			// check whether a subdirectory has been specified, and if so, create it and
			// and any intermediate levels as needed

			if(sDirectory.Trim().Length > 0)
			{
				string sDirExtractFrom = sDirectory.Trim();

				// strip any trailing forward slashes

				while(sDirExtractFrom.EndsWith("/"))
				{
					sDirExtractFrom = "" + (sDirExtractFrom.Substring(0, sDirExtractFrom.Length - 1));
				}

				// make successive directory levels as needed

				bool bLatestDirComplete = false;
				while(!bLatestDirComplete)
				{
					int iForwardSlash = sDirExtractFrom.IndexOf("/");
					if(iForwardSlash != -1)
					{
						// there was at least one more forward slash in the
						// specified directory, so append that subdirectory
						// to the destination path and create it

						// but if if the character is the first one in the
						// string, ignore it since it must be a directory
						// beginning with a separator

						if(iForwardSlash != 0)
						{
							if(!sDestinationPath.EndsWith("/"))
							{
								sDestinationPath = sDestinationPath + "/";
							}
							sDestinationPath += sDirExtractFrom.Substring(0, iForwardSlash);
							System.IO.Directory.CreateDirectory(sDestinationPath);
						}

						// strip off the first directory in this string and
						// prepare to loop for the next directory to create

						sDirExtractFrom = "" + sDirExtractFrom.Substring(iForwardSlash + 1);
					}
					else
					{
						// there was no more forward slash in the given
						// subdirectory

						if(sDirExtractFrom.Length > 0)
						{
							// there was still an end directory to create
							// since a forward slash wasn't at the end of the
							// subdirectory, so add it now

							// but check whether the destination already ends with
							// a directory separator, to avoid duplicates

							if(!sDestinationPath.EndsWith("/"))
							{
								sDestinationPath = sDestinationPath + "/";
							}
							sDestinationPath += sDirExtractFrom;
							System.IO.Directory.CreateDirectory(sDestinationPath);
						}

						// signal completion

						bLatestDirComplete = true;
					}			// if ...IndexOf("/") != -1
				}				// while(!bLatestDirComplete)
			}					// if sDirectory.Trim().Length > 0

			// save the file into the given full directory path

			// first strip off directories from the uploaded filename

			string sFilenameToSave = sOriginalFileName;
			bool regExtractionIncomplete = false;
			while(!regExtractionIncomplete)
			{
				int iBack = sFilenameToSave.IndexOf("\\");

				if(iBack != -1)
				{
					// there was at least one more backslash in the
					// uploaded filename, so extract what's after
					// the backslash

					sFilenameToSave = "" + sFilenameToSave.Substring(iBack + 1);
				}
				else
				{
					// there was no more backslash in the given
					// subdirectory so we're done

					regExtractionIncomplete = true;
				}
			}

			// construct the path name

			string sFullFilenameToSave = sDestinationPath;

			// check whether the destination already ends with
			// a directory separator, to avoid duplicates

			if(!sFullFilenameToSave.EndsWith("/"))
			{
				sFullFilenameToSave = sFullFilenameToSave + "/";
			}
			sFullFilenameToSave += sFilenameToSave;

			if(!IsPathInsideFolder(sFullFilenameToSave, sUserWebFolder))
			{
				AppendHtmlTotalFeedbackMessage("File Not Uploaded",
											   "The file was not uploaded because its name points outside your Serf Web space.",
											   "",
											   "Click your browser's Back button to try again.",
											   "",
											   userHash,
											   responseBodyArrayList);
				return;
			}

			if(postedFile != null)
			{
				if(System.IO.File.Exists(sFullFilenameToSave))
				{
					System.IO.File.Delete(sFullFilenameToSave);
				}
				postedFile.SaveAs(sFullFilenameToSave);

				// output a notification message that the file
				// uploaded successfully

				AppendHtmlHeading("File Uploaded Successfully",
								  true, false, 2,
								  userHash,
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,
										   "",
										   7,
										   userHash,
										   responseBodyArrayList);
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   "Your file uploaded successfully into your Serf Web space, where its filename is:",
							   true,
							   responseBodyArrayList);

				sFeedbackMessage = "" + sFullFilenameToSave.Substring(c.sSerfWebDirectory.Length);
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   sFeedbackMessage,
							   true,
							   responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);

				// output a link to the user's Web space directory
				// so she can check what her other files have been
				// named

				sFeedbackMessage = "You may <a href=\"" +
								        c.sSerfWebDirectoryURL +
										"User" +
										iUserID +
										"\">inspect the contents</a> of your Serf Web space,";
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   sFeedbackMessage,
							   true,
							   responseBodyArrayList);

				sFeedbackMessage = "or scroll down for other options.";
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   sFeedbackMessage,
							   true,
							   responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true,
											  responseBodyArrayList);
			}
			else
			{
				// output a notification message that the file
				// upload failed in some way

				AppendHtmlHeading("File Upload Failed",
								  true, false, 2,
								  userHash,
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,
										   "",
										   7,
										   userHash,
										   responseBodyArrayList);
				AppendHtmlText("",
							   c.SCREENTEXTCOLOR,
							   userHash,
							   "No file was attached to the request, so nothing was uploaded.",
							   true,
							   responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,
											  responseBodyArrayList);
			}

			// finish off
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,
												 userHash,
												 c.bCenteringDueToSidebar,
												 responseBodyArrayList);
		}

		private static bool IsPathInsideFolder(string sPath, string sFolder)
		{
			string sFullFolder = System.IO.Path.GetFullPath(sFolder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
			string sFullPath = System.IO.Path.GetFullPath(sPath).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
			return (sFullPath.Length >= sFullFolder.Length) &&
				   (String.Compare(sFullPath, 0, sFullFolder, 0, sFullFolder.Length, true) == 0);
		}

		public void displayDeleteUserForm(int iUserType,        /*i*/
										  Hashtable userHash,   /*i-o*/
										  ArrayList responseBodyArrayList)      /*i-o*/
		{
			// get some frequently used variables

			string sActionUrl;
			string sTemp;
			sTemp = (string) userHash["ColCellPadding"];
	        if( (sTemp != null) &&
				(sTemp.CompareTo("") != 0) )
			{
                int iColCellPadding = Convert.ToInt32(sTemp);
			}

            // write the action URL to the destination of the form processor

			sActionUrl = "http://" + c.sMyIPAddress;
			if(iUserType == 1)
			{
				sActionUrl += "/Default.aspx?deleteSystemStaff";
			}
			else if(iUserType == 2)
			{
				sActionUrl += "/Default.aspx?deleteAdministrator";
			}
			else if(iUserType == 3)
			{
				sActionUrl += "/Default.aspx?deleteInstructor";
			}
			else if(iUserType == 4)
			{
				sActionUrl += "/Default.aspx?deleteAssistant";
			}
			else if(iUserType == 5)
			{
				sActionUrl += "/Default.aspx?deleteStudent";
			}

			BeginHtmlForm("post",
						  true,
						  sActionUrl,
						  responseBodyArrayList);

			if(iUserType == 1)
			{
				sActionUrl = "Delete a System Staff";
			}
			else if(iUserType == 2)
			{
				sActionUrl = "Delete an Administrator";
			}
			else if(iUserType == 3)
			{
				sActionUrl = "Delete an Instructor";
			}
			else if(iUserType == 4)
			{
				sActionUrl = "Delete a Teaching Assistant";
			}
			else if(iUserType == 5)
			{
				sActionUrl = "Delete a Student";
			}
			AppendHtmlHeading(sActionUrl,
							  true,
							  false,
							  2,
							  userHash,
							  responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,
									   "",
									   7,
									   userHash,
									   responseBodyArrayList);

			sActionUrl = "Use the menu to select the ";
			if(iUserType == 1)
			{
				sActionUrl += "system staff member";
			}
			else if(iUserType == 2)
			{
				sActionUrl += "administrator";
			}
			else if(iUserType == 3)
			{
				sActionUrl += "instructor";
			}
			else if(iUserType == 4)
			{
				sActionUrl += "teaching assistant";
			}
			else if(iUserType == 5)
			{
				sActionUrl += "student";
			}
			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   sActionUrl,
						   true,
						   responseBodyArrayList);

			AppendHtmlText("",
						   c.SCREENTEXTCOLOR,
						   userHash,
						   "you want to delete, and click the Delete button.",
						   true,
						   responseBodyArrayList);

			BeginHtmlDropdownMenu("UserID",
								  /* select the first item in the list */ 1,
								  responseBodyArrayList);

			sActionUrl = "Select UserID, FirstName, LastName, SerfName, Ticket from Users where UserType = " + iUserType;
			sActionUrl += " order by LastName, FirstName, Ticket, SerfName";

			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sActionUrl,
																 true,
																 userHash);
        	if(sqlDataReader != null)
	      	{
				// for each user in the system...

				while(sqlDataReader.Read())
				{
					// retrieve the user information

					sTemp = "" + (int) sqlDataReader["UserID"];

					string sUserFirstName = (string) sqlDataReader["FirstName"];
					if(sUserFirstName != null)
					{
						sUserFirstName = sUserFirstName.Trim();
					}
					else
					{
						sUserFirstName = "";
					}
					sUserFirstName = ConvertHtmlHexCodesToChars(sUserFirstName, false); // no quotation conversion here, since used in hyperlinks

					string sUserLastName = (string) sqlDataReader["LastName"];
					if(sUserLastName != null)
					{
						sUserLastName = sUserLastName.Trim();
					}
					else
					{
						sUserLastName = "";
					}
					sUserLastName = ConvertHtmlHexCodesToChars(sUserLastName, false); // no quotation conversion here, since used in hyperlinks

					string sUserSerfName = (string) sqlDataReader["SerfName"];
					if(sUserSerfName != null)
					{
						sUserSerfName = sUserSerfName.Trim();
					}
					else
					{
						sUserSerfName = "";
					}
					sUserSerfName = ConvertHtmlHexCodesToChars(sUserSerfName, false); // no quotation conversion here, since used in hyperlinks

					string sUserTicket = (string) sqlDataReader["Ticket"];
					if(sUserTicket != null)
					{
						sUserTicket = sUserTicket.Trim();
					}
					else
					{
						sUserTicket = "";
					}
					sUserTicket = ConvertHtmlHexCodesToChars(sUserTicket, false); // no quotation conversion here, since used in hyperlinks

					string sName = "";
					if(sUserLastName.CompareTo("") != 0)
					{
						sName = sUserLastName;
						if(sUserFirstName.CompareTo("") != 0)
						{
							sName += ", ";
						}
					}
					sName += sUserFirstName;
					if(sName.Length > 0)
					{
						sName += "; ";
					}
					if(sUserSerfName.Length > 0)
					{
						sName = sName + "\"" + sUserSerfName + "\" ";
					}
					if(sUserTicket.Length > 0)
					{
						sName += sUserTicket;
					}

					// ensure nonempty menu item name
					if(sName.Length > 0)
					{
						AppendHtmlDropdownMenu(sTemp,
											   sName,
											   /*do not select this item */ false,
											   responseBodyArrayList);
					}
				}

				// close the reader since it's not used anymore

				sqlDataReader.Close();
			}

			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlSubmitButton("Delete",
								   /* do not force it to the
								      right side: */ false,
								   responseBodyArrayList);


			ConcludeHtmlGenericFieldFrame(true,
										  responseBodyArrayList);

			ConcludeHtmlForm(true,
							 responseBodyArrayList);

			// finish off
			AppendHtmlOptionsForUserTypeAndLevel(true,
												 userHash,
												 c.bCenteringDueToSidebar,
												 responseBodyArrayList);
		}

		public void deleteInstructorForm(Hashtable userHash,                /*i-o*/
										 ArrayList responseBodyArrayList)
		{
			displayDeleteUserForm(3,
								  userHash,
								  responseBodyArrayList);
		}

		public void deleteAssistantForm(Hashtable userHash,                /*i-o*/
										ArrayList responseBodyArrayList)
		{
			displayDeleteUserForm(4,
								  userHash,
								  responseBodyArrayList);
		}

		public void deleteStudentForm(Hashtable userHash,                /*i-o*/
									  ArrayList responseBodyArrayList)
		{
			displayDeleteUserForm(5,
								  userHash,
								  responseBodyArrayList);
		}
	}
}
