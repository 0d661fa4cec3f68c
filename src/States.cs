using System;
using System.IO;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Security.Cryptography;

namespace Serf
{
    public class States : Utility
    {
    	public States ()
    	{
    	}

	     public int DeleteExpiredStates (Hashtable userHash) 
		 {
		    // compute the expiration time, which is measured in minutes	in the conf file to make it easier
		    // to understand for the user.  Change that from minutes to java milliseconds, so it can be
		    // compared against the entries in the states table

		    long expiredTimeJJava = (60 * 1000) * c.iExpiredTimeThresholdMinutes; 

	        long currentTimeJava = GetCurrentJavaTime();
		    long expirationDate  = currentTimeJava - expiredTimeJJava;

		    String sqlDelete = "delete from States where DateTime < '" + expirationDate + "'";
		    int recs = SubmitSQLExecuteNonQuery (sqlDelete, userHash);

			return recs;
		 }


		// If the userID does not have a state that says what portal they are supposed to
		// be in, create one, allowing them to get in via the HomePage, where they will be
		// appropriately warned about the security of their logon into the portal 

		// If the user has a portal in their state, do not let them get into the HomePage.
		// Send them to a Java enabled web page.  Do not give them any attrition warning,
		// as they are already in the portal and presumably this information has already been
		// explained to them.

		// lTime = -1  means that the user does not have an active session and is not trusted.
		// lTime = -2  means that the user supplied a valid ID, but there was an error and they are 
		//			   *definitely* not allowed in
		// If the user has an j	active, unexpired session, but is being transferred to another
		// portal, for any reason, lTime is left with its expiration date, so the user's session
		// is also expired.
		//
		// Since isUserTrusted gets called on every web page accecss, it may
		// be safe to assume that anyone who has an unambigous, unexpires session is still
		// *there*.  So they should be allowed in w/o further checking
		// You can check os3DPortalURL to see to which portal they were last sent.

		public int isUserTrusted (Hashtable userHash, bool bPrintRejectionMessage) 
		{
			Exam exam = new Exam ();
			ArrayList al = (ArrayList) userHash ["RBAL"];

		    HttpRequest request		   = (HttpRequest) userHash ["HttpRequest"];

			int iUserID       = 0;
			int iUserType     = 0;
			int iChosenLevel  = 0;
			long lTime        = -1;
			int iCourse       = 0;
			int iSyllabus     = 0;
			int iEvent        = 0;
			int iStyle        = 0;
			int iCalendar     = 0;
			String sSQLInsert = null;

			Hashtable stateHash = new Hashtable ();
			stateHash = GetUserStateValuesFromStatesTable (userHash, request);
			if ((stateHash == null) || ((stateHash.Count == 0) && !userHash.ContainsKey ("PortalID")))
			{
				return 0;
			}
			else if (stateHash.Count > 0)
			{
			  iUserID       = (int)  stateHash ["iUserID"];
			  iUserType     = (short)  stateHash ["iUserType"];
			  iChosenLevel  = (short)  stateHash ["iChosenLevel"];
			  lTime         = (long) stateHash ["lTime"];
			  iCourse       = (int)  stateHash ["iCourse"];
			  iSyllabus     = (int)  stateHash ["iSyllabus"];
			  iEvent        = (int)  stateHash ["iEvent"];
			  iStyle        = (int)  stateHash ["iStyle"];
			  iCalendar     = (int)  stateHash ["iCalendar"];
			}

			// If the user is in the states table w/ a valid UserType, but their time has expired, and
			// they are non-Parachat (were in portal using ID=-1), forget about them.

			bool bExpired =  false;
			if (lTime != -1) 
			{
				long currentTime = GetCurrentJavaTime();
				/* 60 = Number of seconds in a minute.  1000 = The number of milliseconds in a second. */
				if (currentTime - lTime > ((60 * 1000) * c.iExpiredTimeThresholdMinutes)) 
				{
					// The user IS in the States table, but time expired, so we forget all
					// about them.  They will be asked to log on.
					bExpired = true;
					iUserType = 0;
				}
			}


			// If user is a non-Parachat user allowed into this portal with
			// copy-and-paste, they will not be in the States table, and we
			// need to do special processing.  They will be allowed into
			// the system with "user's all". 
			// 
			// This will occur for users if you link into your portal with a URL that 
			// contains ?PortalID and ?PortalCourseID but no ?PortalUserID.  The 
			// PortalCourseID should be the CourseID that they want to be in, i.e.
			// the course they are able to access from outside of Parachat.
			//
			// We will log visits from outside of Parachat to the Visits table with
			// negative UserIDs, and give them the userAll access.  We will save the
			// URL that they pointed to in the Visits table rather than an ID
			// 

			if ((iUserType == 0) 
			    && userHash.ContainsKey ("PortalID")
			    && userHash.ContainsKey ("PortalCourseID")
			    )
            {
               // The next User ID will be the -Visit ID. 
			   long TokenID = 0;
			   HttpCookie Cookie = request.Cookies ["Token"];
			   if (Cookie != null)
			   {
			     TokenID  = Convert.ToInt64 (Cookie.Value);
			   }
			   if (isVisitFromThisAddress (TokenID, userHash))
			   {
				  iUserID = Convert.ToInt32 (TokenID);
			   }
			   else
			   {
				  int NextVisitID  = GetIdentityForColumnInTable ("Visits", "VisitID", userHash, al);
				  // This assumes that you always login in starting with the HomePage,
				  // in which case the visits table contains the GMT Time that was
				  // recorded when we finished generating the HomePage, so we
				  // don't need a date to record with the visit.
				  if (NextVisitID == 0)
				  {
				      NextVisitID  = GetIdentityForColumnInTable ("Visits", "VisitID", userHash, al);
				  }

				  JavaDate javaDate = new JavaDate ();
				  sSQLInsert = "insert into Visits values (" + NextVisitID + ", '" + 
							javaDate.getTime () + "', " +
					  		(int) userHash ["PortalID"] + ", " +
					  		"'" + ConvertCriticalCharsToHtmlHexCodes ((String) userHash ["URL"]) + "', " + 
					        "'', 0, " +
					  		userHash ["PortalCourseID"] + ")";

				  SubmitSQLExecuteNonQuery (sSQLInsert, userHash);
				  iUserID       = NextVisitID * -1;
			   }

			   // Overide user level information if ?PortalCourseID=... is supplied
			   // The course won't be in the state table, since we don't go thru
			   // a HomePage when copying and pasting off the page a non-Parachat user.

			   iUserType    = 5;  // Type 5 = Student Disallowed CD
			   iChosenLevel = 5;  // Level = Down With Course Developers
			   bExpired     = false;  // An expired state gives way to this visit
			   iCourse      = (int) userHash ["PortalCourseID"];

			   sSQLInsert = "select * from Courses where CourseID = " + iCourse;
			   SqlDataReader dataReader = SubmitSqlExecuteReader (sSQLInsert, true, userHash);
			   if (dataReader.Read ())
			   {
			       iSyllabus    = (int) dataReader ["SyllabusID"];
			       iCalendar    = (int) dataReader ["CalendarID"];
                   iStyle       = (int) dataReader ["StyleID"];
			   }
			   if (dataReader != null)
			   {
			       dataReader.Close ();
			   }
            }

			// Before we return, we need to put the values back into their oldname.  I don't believe
			// that userHash [] preserves changes made to stateHash [].  We will need to check and
			// make these values consistant.

			if (iUserType > 0) 	// If the user is greater than 0, they cannot have expired ... they have to have an IP Address logged
			{
              if (!bExpired) {
				  userHash.Remove ("ID");
				  userHash.Add ("ID", iUserID);

				  userHash.Remove ("Type");
				  userHash.Add ("Type", iUserType);

				  userHash.Remove ("Level");
				  userHash.Add ("Level", iChosenLevel);

				  userHash.Remove ("Course");
				  userHash.Add ("Course", iCourse);

				  userHash.Remove ("Syllabus");
				  userHash.Add ("Syllabus", iSyllabus);

				  userHash.Remove ("Event");
				  userHash.Add ("Event", iEvent);

				  userHash.Remove ("Calendar");
				  userHash.Add ("Calendar", iCalendar);

				  userHash.Remove ("Style");
				  userHash.Add ("Style", iStyle);

			      FillHashWithStyleParameters (iStyle, userHash, userHash);
				  
				  String sCDList =  GetCdInfo (userHash);
			      userHash.Remove ("CD");
			      userHash.Add ("CD", sCDList);

				  // Lets add the module status, parameters, and section parameters to the hash
				  bool found_any_module_status = exam.fillHashWithModuleStatusValues (userHash);

				  if (found_any_module_status)
				  {
					int moduleID = (int) userHash ["ModuleID"];
					exam.fillHashWithModuleParameters (moduleID, userHash);
					int moduleSection = (int) userHash ["ModuleSection"];
					exam.fillHashWithModuleSectionParameters (moduleID, moduleSection+1, userHash, al);
				  }

				  // If the user is a type < OrdinaryStudent, they are not in Parachat copy and paste and
				  // so we would need to save copy and paste parameters for this session
				  if (iUserType < 4) 
				  {
				      TransferCopyAndPasteSettingsToUserHash (userHash);
				  }

			  } // i.e. not (bExpired)
			} // i.e. (iUserType > 0)


		    // If user not allowed, ask for  LoginID and Expiration date.  Set UserHash to
		    // all 0's, and continue execution.  Code will do less when support frames
		    // determines user's level.
		    if (iUserType == 0)
		    {
			  if (bPrintRejectionMessage)
			  {
				// No HttpRequest.UserHostAddress to return.  Create a new userHash, and print out
				// a message to this effect!
				ClearUserHashPreservingSessionVariables (userHash, al);
				FillHashWithCriticalStyleValues (userHash);
				FillHashWithStyleParameters (0, userHash, userHash);

				BeginHtmlFile (al, false, userHash);
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo (userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo (userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo (userHash);
				
				BeginHtmlForm ("post",
							true,
							"http://" + c.sMyIPAddress + "/Default.aspx?HomePage", 
							al);
				AppendHtmlMenuBar (userHash, 0, al);
				AppendHtmlBanner (userHash, 0, al);

				String sPageHeading = GetTranslatedOrDefaultText (c.TRANS_SecurityCheckHeading, userHash, al);
				AppendHtmlHeading (sPageHeading, true, false, 2, userHash, al);
			    
			    BeginHtmlGenericFieldFrame (true, "", 7, userHash, al);
			    String sLetter = GetTranslatedOrDefaultText (c.TRANS_SecurityCheckText, userHash, al);
			    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sLetter, false, al);
			    ConcludeHtmlGenericFieldFrame (true, al);
			    AppendHtmlBreak (al);
				AppendHtmlLogonForm (true, userHash, al);
			    ConcludeHtmlFile (true, true, 3, userHash, al);
			  }
		   }

		   return iUserType;

	    }

		// A negative token is honoured only as a visit that the Visits table holds from the
		// address of this request.
		public bool isVisitFromThisAddress (long TokenID, Hashtable userHash)
		{
			if (TokenID >= 0)
			{
				return false;
			}
			Hashtable visitHash = new Hashtable ();
			visitHash.Add ("@VisitID", -TokenID);
			visitHash.Add ("@URL", ConvertCriticalCharsToHtmlHexCodes ((String) userHash ["URL"]));
			return SubmitSqlExecuteScalarWithParameters ("select VisitID from Visits where VisitID = @VisitID and URL = @URL", visitHash, userHash) != null;
		}

		public long recordStateInfo (
			int iUserID,			String url,
			int iUserType,			int iChosenLevel,		int iCourse,			int iSyllabus,
			int iEvent,				int iCalendar,			int iStyle, 
		    Hashtable userHash, 	ArrayList responseBodyArrayList)
	    {

		    long lNextToken = -1;
			String sSafeUrl = (url == null) ? "" : url.Replace ("'", "''");

		   	String sDeleteWhere = "";		// SQL to find previous state records so we can delete them
			if (c.iAuthentication == c.AUTHENTICATEbyUSERIDandIPADDRESS
		     || c.iAuthentication == c.AUTHENTICATEbyUSERID)
		    {
				lNextToken = iUserID;
				sDeleteWhere = "delete from States where ID = " + iUserID;
		    }
		    else
		    {
				lNextToken = generateRandomToken ();
				sDeleteWhere = "delete from States where ID = " + iUserID + 
				  " or URL = '" + sSafeUrl + "'";
		    }

			// Delete state rows for this user.  We only allow one per user, so no paralell sessions
			// are allowed!
		    SubmitSQLExecuteNonQuery (sDeleteWhere, userHash);


			// Record the state of the user in a state file, referenced by
			// the url with vars.
			JavaDate jExpire = new JavaDate ();
			long lExpirationTime = jExpire.getTime ();

			String sInsertCommand = "insert into States values (" + 
				iUserID 						+ ", '" +
				lExpirationTime.ToString () 	+ "', '" +
			    sSafeUrl 						+ "', '" +
				lNextToken 						+ "', " +    //  CookieLong = lNextToken 
				iUserType 						+ ", " +
				iChosenLevel 					+ ", " +
				iCourse  						+ ", " +
				iSyllabus 						+ ", " +
				iEvent 							+ ", " +
				iCalendar 						+ ", " +
				iStyle 							+ ")";


		    SubmitSQLExecuteNonQuery (sInsertCommand, userHash);

			return lNextToken;
	    }

       // Each user based on ID gets exactly one row.  If they already have one, it is reused, and
       // the previous session deleted. Each row can be time expired.  When checking authentication,
       // if the state shows as Time Expired we forget about the user and they are asked to log in.

		// Returns a new, unique, random token number
		public long generateRandomToken ()
		{
			byte [] randomBytes = new byte [8];
			using (RandomNumberGenerator r = RandomNumberGenerator.Create ())
			{
				r.GetBytes (randomBytes);
			}
			double dT		= (BitConverter.ToUInt64 (randomBytes, 0) / (double) UInt64.MaxValue) * 10E13;
			Int64 lTokenID 	= Convert.ToInt64 (dT);
			return lTokenID;
		}

		// Update the information within the States table about this user, as though they were
		// sending us a new URL, but we are given all parameters in this call.  Should only be
		// used to faciliate URL changes by teachers, custom partners, printing, showing demos, etc.
		public long updateStateInfo (Hashtable userHash, ArrayList responseBodyArrayList)
		{
		    long lToken = 0;
    
		    String sURL = "";
			sURL = (String) userHash ["URL"];

		   int iType	= (int) userHash ["Type"];

		   // If the user is not already familiar to the States table, Error will not
		   // have any ID# and we want to assume ID = 0, not null.  If the user has an ID, use that
		   int iUserID = 0;
		   iUserID    = (int) userHash ["ID"];

		   int iChosenLevel  = (int) userHash ["Level"];
		   int iCourse       = (int) userHash ["Course"];
		   int iSyllabus     = (int) userHash ["Syllabus"];
		   int iEvent        = (int) userHash ["Event"];
		   int iCalendar     = (int) userHash ["Calendar"];
		   int iStyle        = (int) userHash ["Style"];
   
			lToken = recordStateInfo (
			  iUserID, sURL,
			  iType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, 
			  userHash, responseBodyArrayList);

			return lToken;

		}
     
    }
}
