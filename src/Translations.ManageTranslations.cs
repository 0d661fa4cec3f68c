using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
public partial class Translations : Utility
{
	//display the names of all the translations (functions from the Author tool)
public void listTranslations(Hashtable userHash, ArrayList responseBodyArrayList)
	{
AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
AppendHtmlBanner(userHash, 1, responseBodyArrayList);
string sqlQuery = @"Select * from TransIndex";
// A null reader is treated as a failed query. The query text is shown so the administrator can see
// what ran.
SqlDataReader dataReader = SubmitSqlExecuteReader (sqlQuery, true, userHash);
if (dataReader == null)
{
AppendHtmlHeading("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
string line = "";
line = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sqlQuery, true, responseBodyArrayList);
}else
{
AppendHtmlHeading("Serf Translations", true, false, 2, userHash, responseBodyArrayList);
AppendHtmlDataReader(dataReader, "Serf Translations", true, 16, 4, false, userHash, responseBodyArrayList);
// The reader is closed only on the success path, because it is null on the other one.
dataReader.Close();
}
AppendHtmlBreak(responseBodyArrayList);
AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}

	//display the form that allows the creator to create a translation
public void displayCreateTranslationForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?createTranslation", responseBodyArrayList);
AppendHtmlHeading("Create a New Translation", true, false, 2, userHash, responseBodyArrayList);
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the new Translation, then enter a title for the Translation.", true, responseBodyArrayList);
// Only users with UserType below 4 are offered as owners. The reconfigure form uses the same
// filter.
AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
AppendHtmlNewParagraph(responseBodyArrayList);
AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
AppendHtmlNewParagraph(responseBodyArrayList);
AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
ConcludeHtmlForm(true, responseBodyArrayList);
AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}

	//display the form that allows the creator to delete a translation
public void displayDeleteTranslationForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?deleteTranslation", responseBodyArrayList);
AppendHtmlHeading("Delete a Translation", true, false, 2, userHash, responseBodyArrayList);
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and select the translation you want", true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to delete, then press the Delete button.", true, responseBodyArrayList);
AppendHtmlDropdownMenuFedFromTable("TransID", 1, "TransIndex", "", "", "TransID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
AppendHtmlNewParagraph(responseBodyArrayList);
AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
ConcludeHtmlForm(true, responseBodyArrayList);
AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}

	//insert the new translation into the TransIndex database table
public void createTranslation(Hashtable userHash, ArrayList responseBodyArrayList)
	{
HttpRequest webPageRequest = (HttpRequest)userHash["HttpRequest"];
string sTentativeOwnerID = webPageRequest["OwnerID"];
string sTentativeTitle = webPageRequest["Title"];
int iTentativeOwnerID = 0;
// Int32.TryParse rejects a non-numeric owner ID, but 0 passes. A translation created with owner 0
// is left out of both translation menus. A title made only of spaces passes the blank test.
if (sTentativeTitle == null || sTentativeTitle.CompareTo("") == 0 || sTentativeOwnerID == null || sTentativeOwnerID.CompareTo("") == 0 || !Int32.TryParse(sTentativeOwnerID, out iTentativeOwnerID))
	{
	AppendHtmlTotalFeedbackMessage("Create a Translation", "A field was left blank on the translation creation form.", "The translation cannot be created.", "", "", userHash, responseBodyArrayList);
	return;
	}
//see if a translation by this title already exists
string sqlQuery = @"select TransID from TransIndex where ";
// Titles are stored after ConvertCriticalCharsToHtmlHexCodes, so the duplicate test has to compare
// against the converted form. The insert below uses the same conversion so that a later create
// finds this title again.
sqlQuery = sqlQuery + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTentativeTitle)+"'";
bool translationAlreadyExists = false;
object scalar = SubmitSqlExecuteScalar (sqlQuery, userHash);
// Any returned TransID counts as a duplicate. Blanked rows hold an empty title, and an empty title
// is refused above, so they never block a new title.
if (scalar != null)
	{
	translationAlreadyExists = true;
	}//end if a translation with the same title was found
if (translationAlreadyExists)
	{
	AppendHtmlTotalFeedbackMessage("Translation Not Created", "The translation was not created because a translation already exists by that title.", "&nbsp;", "Every translation must have a unique title.", "", userHash, responseBodyArrayList);
	return;
	}
//---else create this new translation's TransID
int iIdentityOfCreatedTranslationRecord = GetIdentityForColumnInTable ("TransIndex", "TransID", userHash, responseBodyArrayList);
if (iIdentityOfCreatedTranslationRecord == 0)
	{
	return; //impossible error after the prior  translation exists test.
	}//end if an impossible error just occurred
sqlQuery = "insert into TransIndex values (" +
	iIdentityOfCreatedTranslationRecord+", "+iTentativeOwnerID+", '"+ConvertCriticalCharsToHtmlHexCodes(sTentativeTitle.ToString())+"')";
int returnCode = SubmitSQLExecuteNonQuery (sqlQuery, userHash);
// A nonzero result from SubmitSQLExecuteNonQuery is taken as success and zero as failure. The same
// convention is used throughout this file.
if (returnCode != 0)
	{
	AppendHtmlTotalFeedbackMessage("New Translation Created", "The translation has been created.", "", "", "", userHash, responseBodyArrayList);
	}
else
	{
	AppendHtmlTotalFeedbackMessage("Translation Not Created", "An error has occurred.", "The translation was not created.", "", "", userHash, responseBodyArrayList);
	}
return;
}

	//absolutely delete the translation and all its instructions!
public void deleteTranslation(Hashtable userHash, ArrayList responseBodyArrayList)
	{
HttpRequest webPageRequest = (HttpRequest)userHash["HttpRequest"];
string sTentativeTransID = webPageRequest["TransID"];
bool itemIsAblank = false;
int iTransID = 0;
// A missing, empty or non-numeric ID is reported as a blank field, and nothing is deleted.
if (sTentativeTransID == null || sTentativeTransID.Length == 0 || !Int32.TryParse(sTentativeTransID, out iTransID))
	{
	itemIsAblank = true;
	}
if (itemIsAblank)
	{
	AppendHtmlTotalFeedbackMessage("Delete a Translation", "You left a field blank on the Translation Deletion page.", "The translation was not deleted.", "", "", userHash, responseBodyArrayList);
	return;
	}
//---else there is an ID, so delete this translation as requested.
//----first delete all the instructions of this translation:
string sqlQuery = "delete from Translations where TransID = "+iTransID;
int returnCode = SubmitSQLExecuteNonQuery (sqlQuery, userHash);
//----then remove the index entry, or blank it out if it lies beyond the standard templates:
bool isStandardTemplate = false;
// Rows with IDs below c.identityTransIDinTransIndexTable are removed outright. Rows at or above it
// keep their TransID and are blanked to OwnerID 0 and an empty title. Both translation menus list
// only rows with a positive OwnerID, so a blanked row disappears from them. The instructions in
// Translations are deleted first, in either case.
if (iTransID < c.identityTransIDinTransIndexTable)
	{
	isStandardTemplate = true;
	}
if (isStandardTemplate)
	{
	sqlQuery = "delete from TransIndex where TransID = "+iTransID;
	}
else
	{
	sqlQuery = "update TransIndex set OwnerID = 0, Title = '' where TransID = "+iTransID;
	}
// Only this second statement's result decides the message shown. The result of deleting the
// instructions is replaced here.
returnCode = SubmitSQLExecuteNonQuery (sqlQuery, userHash);
//----if all went well, report back to the user:
if (returnCode != 0)
	{
	AppendHtmlTotalFeedbackMessage("Translation Deleted", "The translation has been deleted.", "", "", "", userHash, responseBodyArrayList);
	}
else
	{
	AppendHtmlTotalFeedbackMessage("Translation Not Deleted", "An error has occurred.", "The translation was not deleted.", "", "", userHash, responseBodyArrayList);
	}
return;
}

	//display the form that allows the creator to edit a translation's properties
public void displayReconfigureTranslationForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{ //user chooses a translation to reconfigure
AppendHtmlHeading("Reconfigure an Existing Translation", true, false, 2, userHash, responseBodyArrayList);
string sTableBorderSize = (string)userHash["ColCellPadding"];
int borderSize = 0;
// An absent or empty ColCellPadding leaves the table border at 0.
if (sTableBorderSize != null  &&  sTableBorderSize.CompareTo("") != 0)
	{
	borderSize = System.Convert.ToInt32(sTableBorderSize);
	}//end if the border size wasn't the default
string sHighlightColor = (string)userHash["FillColor1"];
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?reconfigureSpecificTranslation", responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the translation you want", true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
BeginHtmlSizedTable(true, 1, 0, borderSize, 0, "", sHighlightColor, responseBodyArrayList);
BeginHtmlTableRow(responseBodyArrayList);
BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Translation", false, responseBodyArrayList);
AppendHtmlDropdownMenuFedFromTable("TransID", 1, "TransIndex", "", "", "TransID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
ConcludeHtmlTableCell(responseBodyArrayList);
ConcludeHtmlTableRow(responseBodyArrayList);
ConcludeHtmlTable(responseBodyArrayList, true);
//	submit button
AppendHtmlNewParagraph(responseBodyArrayList);
AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
ConcludeHtmlForm(true, responseBodyArrayList);
AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}

	//display the form that allows the creator to edit a translation's properties
public void displayReconfigureSpecificTranslationForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
HttpRequest webPageRequest = (HttpRequest)userHash["HttpRequest"];
string TransID = webPageRequest["TransID"];
bool itemIsAblank = false;
int iTransID = 0;
// A missing or non-numeric TransID stops the form before any query is made.
if (TransID == null || TransID.Length == 0 || !Int32.TryParse(TransID, out iTransID))
	{
	itemIsAblank = true;
	}
if (itemIsAblank)
	{
	AppendHtmlTotalFeedbackMessage("Reconfigure a Translation", "You left a field blank on the Reconfigure Translation page.", "The translation was not modified.", "", "", userHash, responseBodyArrayList);
	return;
	}
//=====get the translation's data=========
string sOwnerID = "";
string sTitle = "";
string sqlQuery = "Select OwnerID, Title from TransIndex where TransID = "+iTransID;
SqlDataReader dataReader = SubmitSqlExecuteReader (sqlQuery, true, userHash);
if (dataReader != null)
	{
	if (dataReader.Read())
		{
		// The owner ID is turned into text so it can be passed as the preselected value of the
		// owner menu, which matches it against UserID. If no row is found, sOwnerID and sTitle
		// stay empty and the page names the translation as just ".".
		sOwnerID = ""+ (Int32)dataReader["OwnerID"];
		sTitle = (string)dataReader["Title"];
		}
	dataReader.Close();
	}
//=====display the data=========
AppendHtmlHeading("Reconfigure a Translation", true, false, 2, userHash, responseBodyArrayList);
string sTableBorderSize = (string)userHash["ColCellPadding"];
if (sTableBorderSize != null  &&  sTableBorderSize.CompareTo("") != 0)
	{
	System.Convert.ToInt32(sTableBorderSize);
	}//end if the border size wasn't the default
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?reconfigureTranslation", responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the translation named", true, responseBodyArrayList);
string line = sTitle + ".";
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, true, responseBodyArrayList);
// Carries the chosen TransID on to reconfigureTranslation, which reads it back as "TransID".
AppendHtmlField(null, 3, "TransID", TransID.ToString(), 0, 0, true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the translation's owner.", true, responseBodyArrayList);
AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "", "", "UserID", "UserType < 4"
	, "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID", sOwnerID, 60, userHash, responseBodyArrayList);
//======display the fields using form, as always===========
AppendHtmlNewParagraph(responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may change the translation's title by editing the field below.", true, responseBodyArrayList);
// The stored title is hex-coded, so it is decoded here for editing. reconfigureTranslation encodes
// it again before saving, which keeps the stored form consistent with createTranslation.
AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sTitle, false), 40, 80, true, responseBodyArrayList);
AppendHtmlNewParagraph(responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
ConcludeHtmlForm(true, responseBodyArrayList);
AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
return;
}


	//save the qualities of a translation that were modified
public void reconfigureTranslation(Hashtable userHash, ArrayList responseBodyArrayList)
	{
HttpRequest webPageRequest = (HttpRequest)userHash["HttpRequest"];
string fieldID = webPageRequest["TransID"];
string userID = webPageRequest["OwnerID"];
string title = webPageRequest["Title"];
bool itemIsAblank = false;
int iTransID = 0;
int iOwnerID = 0;
// All three fields must be present, and both IDs must parse as integers. Otherwise nothing is
// updated.
if (fieldID == null || fieldID.Length == 0 || userID == null || userID.Length == 0 || title == null || title.Length == 0
	|| !Int32.TryParse(fieldID, out iTransID) || !Int32.TryParse(userID, out iOwnerID))
	{
	itemIsAblank = true;
	}
if (itemIsAblank)
	{
	AppendHtmlTotalFeedbackMessage("Reconfigure a Translation", "You left a field blank on the Reconfigure Translation page.", "The translation was not modified.", "", "", userHash, responseBodyArrayList);
	return;
	}
//---else there is an ID, so change the reconfigurable properties of this translation as requested.
//----first (& only) update all the properties in the TransIndex table, which the administrator can change
string sqlQuery = null;
sqlQuery = "update TransIndex set Title = '"+ConvertCriticalCharsToHtmlHexCodes(title.ToString())+"', OwnerID = "+iOwnerID+ " where TransID = "+iTransID;
int returnCode = SubmitSQLExecuteNonQuery (sqlQuery, userHash);
//----if all went well, report back to the user:
if (returnCode != 0)
	{
	// Owner name and title are read back from the database after the update, so the message shows
	// what was actually stored.
	string newOwner = GetUserNameToDisplay(userID.ToString(), userHash, responseBodyArrayList);
	string newTitle = GetTranslationTitle(fieldID.ToString(), userHash, responseBodyArrayList);
	string line1 = "Translation ";
	line1 = line1 + fieldID + " has been updated.<p>";
	string line2 = "The user named " + newOwner;
	string line3 = "now owns the translation named " + newTitle + ".";
	AppendHtmlTotalFeedbackMessage("Translation Modified", line1, line2, line3, "", userHash, responseBodyArrayList);
	}
else
	{
	// A zero result is reported as the ID matching no row; any other cause of a zero result gets
	// the same message.
	string line1 = "Translation " + fieldID + " does not exist, so it was not updated.<p>";
	AppendHtmlTotalFeedbackMessage("Translation Not Modified", line1, "", "", "", userHash, responseBodyArrayList);
	}
return;
}


public void displayMenuOfTranslations(string sMenuName, string sTransID, Hashtable userHash, ArrayList responseBodyArrayList)
	{// this is only used to create choosers for exercises, so declare all translations permitting viewing to
	//be used by this user, since the choice of which translation to use is not by the choosers' content authors
ArrayList transNamesArrayList = new ArrayList();
ArrayList transIDsArrayList = new ArrayList();
ArrayList transOwnersArrayList = new ArrayList();
ArrayList permittedsArrayList = new ArrayList();

//first, single query to accumulate data from all translations
string sqlQuery = "";
Int32 transID = 0;
Int32 ownerID = 0;
string transName = "";
// Ordering by title keeps the menu alphabetical. The lists below keep that order by index.
sqlQuery = "Select * from TransIndex order by Title";
SqlDataReader dataReader = SubmitSqlExecuteReader (sqlQuery, true, userHash);
if (dataReader != null)
	{
	while (dataReader.Read())
		{
		transID = (Int32)dataReader["TransID"];
		ownerID = (Int32)dataReader["OwnerID"];
		// A null title becomes an empty string, and names are trimmed before decoding for display.
		transName = (string)dataReader["Title"];
		if (transName != null)
			{
			transName = transName.Trim();
			}else
			{
			transName = "";
			}
		if (ownerID != -1 && ownerID > 0)
			{
			transIDsArrayList.Add (transID);
			transOwnersArrayList.Add (ownerID);
			transNamesArrayList.Add (ConvertHtmlHexCodesToChars(transName, false));
			}//end if we should count this translation
		}//end while more fields to process
	dataReader.Close();
	}//end if query produced results

////next, decide exactly which translations can be viewed
for (int index0=0; index0<transIDsArrayList.Count; index0++)
	{
	transID = (Int32)transIDsArrayList[index0];
	if (currenUserIsPermittedAccessToTranslation(transID, userHash, responseBodyArrayList))
		{
		permittedsArrayList.Add (1);
		}else
		{
		permittedsArrayList.Add (0);
		}
	}//end for all translations reviewed

////next, actually print the package of menus
BeginHtmlDropdownMenu(sMenuName, 1, responseBodyArrayList);
bool wasSelected = false;
// Entry "0" is always offered first. It is selected when no translation is given or "0" is given,
// so a chooser always has at least one valid choice.
if (sTransID == null  ||  sTransID.Equals("0"))
	{
	wasSelected = true;
	}//end if the translation is unexpected
AppendHtmlDropdownMenu("0", "System Default Language (English)", wasSelected, responseBodyArrayList);
if (transNamesArrayList.Count > 0)
	{
	for (int index0=0; index0<transNamesArrayList.Count; index0++)
		{
		transName = (string)transNamesArrayList[index0];
		Int32 transIDInteger = (Int32)transIDsArrayList[index0];
		wasSelected = false;
		bool isPermitted1 = true;
		// The currently chosen translation is always listed and preselected, even when the
		// permission check failed. That keeps an existing choice from being dropped from an
		// exercise's chooser. Only the other entries are filtered by permission.
		if (sTransID != null  && sTransID.Equals(transIDInteger.ToString()))
			{
			wasSelected = true;
			}else
			{
			Int32 isPermitted = (Int32)permittedsArrayList[index0];
			if (isPermitted == 0)
				{
				isPermitted1 = false;
				}//end if permission is denied to see/edit this translation
			}
		Int32 transID1 = (Int32)transIDsArrayList[index0];
		if (isPermitted1)
			{
			AppendHtmlDropdownMenu(transID1.ToString(), transName, wasSelected, responseBodyArrayList);
			}
		}//end for all cases
	}//end if more than 1 case found
ConcludeHtmlDropdownMenu(responseBodyArrayList);
return;
}//end displayMenuOfTranslations


/// <summary>
/// Users with Type below 3 are granted without any query. Otherwise access comes from owning the
/// row, or, for a team teacher in the current course, from the owner also being a team teacher
/// there or being the course's instructor.
/// </summary>
public bool currenUserIsPermittedToEditTranslation(int intTransID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
bool isDenied = true;
Int32 currentUserType = (Int32)userHash["Type"];
Int32 currentUserID = (Int32)userHash["ID"];
Int32 currentUserCourse = (Int32)userHash["Course"];
if (currentUserType < 3)
	{
	isDenied = false;
	}else //---else grant access only through ownership or team teaching
	{
	string sqlQuery = "select * from TransIndex where TransID = "+intTransID+" and OwnerID = "+currentUserID;
	object scalar = SubmitSqlExecuteScalar (sqlQuery, userHash);
	if (scalar != null)
		{
		isDenied = false;
		}//end if this user owns the translation
	//grant it if this user is co-teacher in this course, and the owner is, too
	if (IsUserTeamTeacherInCourse(currentUserCourse, currentUserID, userHash, responseBodyArrayList))
		{
		// ownerID stays 0 when the translation has no row, and the two owner comparisons below are
		// then made against 0.
		Int32 ownerID = 0;
		sqlQuery = "select OwnerID from TransIndex where TransID = "+intTransID;
		scalar = SubmitSqlExecuteScalar (sqlQuery, userHash);
		if (scalar != null)
			{
			ownerID = (Int32)scalar;
			}//end if successfully found owner
		if (IsUserTeamTeacherInCourse(currentUserCourse, ownerID, userHash, responseBodyArrayList))
			{
			isDenied = false;
			}//end if the owner of the translation is a fellow team teacher
		//grant it, too, if the owner of the translation owns the course:
		Int32 courseOwnerID = GetInstructorIDofCourse(currentUserCourse, userHash, responseBodyArrayList);
		if (courseOwnerID == ownerID)
			{
			isDenied = false;
			}//end if the course owner owns the translation
		}//end if this user is allowed to co-teach
	}//end if this user isn't an administrator
if (isDenied)
	{
	return false;
	}else
	{
	return true;
	}
}//end currenUserIsPermittedToEditTranslation


/// <summary>
/// Access is granted when the owner's user type is 1 or 2, when the current user is the owner, or
/// when both the user and the owner are team teachers in the current course. Unlike the edit check,
/// the current user's type and the course instructor play no part here.
/// </summary>
public bool currenUserIsPermittedAccessToTranslation(int intTransID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
int ownerID = getOwnerIDofTranslation(intTransID, userHash, responseBodyArrayList);
int ownerUserType = GetUserTypeOfUserID (ownerID, userHash, responseBodyArrayList);
if (ownerUserType == 1 || ownerUserType == 2)
	{
	return true;
	}//end if the translation belongs to the generic owner, so permit

Int32 currentUserID = (Int32)userHash["ID"];
if (currentUserID == ownerID)
	{
	return true;
	}//end if this translation is owned by the current user, the most frequent case

//---else check for violations with restrictions on co-teachers and owner teachers
Int32 currentUserType = (Int32)userHash["Type"];
Int32 currentUserCourse = (Int32)userHash["Course"];
if (IsUserTeamTeacherInCourse(currentUserCourse, currentUserID, userHash, responseBodyArrayList))
	{
	if (IsUserTeamTeacherInCourse(currentUserCourse, ownerID, userHash, responseBodyArrayList))
		{
		return true;
		}//--end if the owner is a fellow team teacher, so permit access
	}//end if this user is allowed to co-teach
return false;
}//end currenUserIsPermittedAccessToTranslation


/// <summary>
/// Returns 0 when no row has this TransID. Callers get the same 0 as a blanked translation's owner.
/// </summary>
public int getOwnerIDofTranslation(int intTransID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
int entry = 0;
string sqlQuery = "Select OwnerID from TransIndex where TransID = "+intTransID;
object scalar = SubmitSqlExecuteScalar (sqlQuery, userHash);
if (scalar != null)
	{
	entry = (Int32)scalar;
	}//end if successfully found owner
return entry;
}//end getOwnerIDofTranslation


public void displayAuthorTranslationMenu (Hashtable userHash, ArrayList responseBodyArrayList)
	{ //use this to offer a menu of the existing translations that the current user is permitted to edit
	////first, set up page variables from environment hashes
Int32 currentUserID = (Int32)userHash["ID"];
Int32 currentUserCourse = (Int32)userHash["Course"];
// userHash["Translation"] is compared as text against each TransID to preselect the current
// translation.
string chosenTransID = (string)userHash["Translation"];

BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?editTranslation", responseBodyArrayList);
AppendHtmlHeading("Edit a Translation", true, false, 2, userHash, responseBodyArrayList);
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Translations permit the instructions and prompts that Serf prints on screen", true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to appear in different languages.  Every language in the world is supported.", true, responseBodyArrayList);
AppendHtmlBreak(responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The menu below contains the translations that you are permitted to edit.", true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you think you should be permitted to edit a translation that does not", true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "appear in the menu, contact your Serf system administrator.", true, responseBodyArrayList);
AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);

ArrayList transNamesArrayList = new ArrayList();
ArrayList transIDsArrayList = new ArrayList();
ArrayList transOwnersArrayList = new ArrayList();
ArrayList permittedsArrayList = new ArrayList();

//first, single query to accumulate data from all translations
string sqlQuery = "";
Int32 transID = 0;
Int32 ownerID = 0;
string transName = "";
sqlQuery = "Select * from TransIndex order by Title";
SqlDataReader dataReader = SubmitSqlExecuteReader (sqlQuery, true, userHash);
if (dataReader != null)
	{
	while (dataReader.Read())
		{
		transID = (Int32)dataReader["TransID"];
		ownerID = (Int32)dataReader["OwnerID"];
		transName = (string)dataReader["Title"];
		if (transName != null)
			{
			transName = transName.Trim();
			}else
			{
			transName = "";
			}
		if (ownerID != -1 && ownerID > 0)
			{
			transIDsArrayList.Add (transID);
			transOwnersArrayList.Add (ownerID);
			transNamesArrayList.Add (ConvertHtmlHexCodesToChars(transName, false));
			}//end if we should count this translation
		}//end while more fields to process
	dataReader.Close();
	}//end if query produced results

////next, decide exactly which translations can be edited
for (int index0=0; index0<transIDsArrayList.Count; index0++)
	{
	transID = (Int32)transIDsArrayList[index0];
	if (currenUserIsPermittedToEditTranslation(transID, userHash, responseBodyArrayList))
		{
		permittedsArrayList.Add (1);
		}else
		{
		permittedsArrayList.Add (0);
		}
	}//end for all translations reviewed

////next, actually print the package of menus
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select the translation you want to edit:", true, responseBodyArrayList);
BeginHtmlDropdownMenu("TransID", 1, responseBodyArrayList);
bool wasSelected = false;
if (transNamesArrayList.Count > 0)
	{
	for (int index0=0; index0<transNamesArrayList.Count; index0++)
		{
		transName = (string)transNamesArrayList[index0];
		Int32 transIDInteger = (Int32)transIDsArrayList[index0];
		wasSelected = false;
		bool isPermitted1 = true;
		// Here the chosen translation gets no exemption: if the user may not edit it, it is left
		// out even though userHash["Translation"] names it. Unlike displayMenuOfTranslations,
		// there is no "0" default entry, so the menu can be empty.
		if (chosenTransID != null  && chosenTransID.Equals(transIDInteger.ToString()))
			{
			wasSelected = true;
			}
		Int32 isPermitted = (Int32)permittedsArrayList[index0];
		if (isPermitted == 0)
			{
			isPermitted1 = false;
			}//end if permission is denied to edit this translation
		Int32 transID1 = (Int32)transIDsArrayList[index0];
		if (isPermitted1)
			{
			AppendHtmlDropdownMenu(transID1.ToString(), transName, wasSelected, responseBodyArrayList);
			}
		}//end for all cases
	}//end if more than 1 case found
ConcludeHtmlDropdownMenu(responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Edit button to edit the translation you selected.", true, responseBodyArrayList);
AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
// These seed the editor at section "1" with "-1" as the last-edited key.
// displayEditTranslationForm also substitutes "-1" when KeyLastEdited is absent.
AppendHtmlField(null, 3, "Section", "1", 0, 0, true, responseBodyArrayList);
AppendHtmlField(null, 3, "KeyLastEdited", "-1", 0, 0, true, responseBodyArrayList);
ConcludeHtmlForm(true, responseBodyArrayList);
AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
return;
}//end displayAuthorTranslationMenu


/// <summary>
/// The ownership, type-below-3, team-teacher and course-instructor rules below repeat those in
/// currenUserIsPermittedToEditTranslation. The edit menu filters with that method and this form
/// enforces its own copy, so a change to one must be made in the other or the two will disagree.
/// </summary>
public void displayEditTranslationForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
HttpRequest webPageRequest = (HttpRequest)userHash["HttpRequest"];
string TransID = webPageRequest["TransID"];
string Section = webPageRequest["Section"];
string KeyLastEdited = webPageRequest["KeyLastEdited"]; //arg not necessary
int iTransID = 0;
if (TransID == null  ||  TransID.ToString().CompareTo("") == 0  ||  !Int32.TryParse(TransID, out iTransID))
	{
	AppendHtmlTotalFeedbackMessage("Translation Editor Problem", "The translation cannot be edited because no translation ID was provided.", "", "", "", userHash, responseBodyArrayList);
	return;
	}//end if no translation ID was specified

// Section is only checked for being present. It is passed on as text without being parsed.
if (Section == null  ||  Section.ToString().CompareTo("") == 0)
	{
	AppendHtmlTotalFeedbackMessage("Translation Editor Problem", "The translation cannot be edited because no section was provided.", "", "", "", userHash, responseBodyArrayList);
	return;
	}//end if no translation section ID was specified

// "-1" means no key was edited last, matching the value the edit menu sends.
if (KeyLastEdited == null)
	{
	KeyLastEdited = "-1"; //a flag value to indicate that no key was edited last
	}//end if the last edited key wasn't supplied
Int32 currentUserType = (Int32)userHash["Type"];
Int32 currentUserID = (Int32)userHash["ID"];
Int32 currentUserCourse = (Int32)userHash["Course"];
bool isDenied = true;
string sqlQuery = "select * from TransIndex where TransID = "+iTransID+" and OwnerID = "+currentUserID;
object scalar = SubmitSqlExecuteScalar (sqlQuery, userHash);
if (scalar != null)
	{
	isDenied = false;
	}//end if this user owns the translation
if (currentUserType < 3)
	{
	isDenied = false;
	}//end if this user is an administrator
//grant it if this user is co-teacher in this course, and the owner is, too
if (IsUserTeamTeacherInCourse(currentUserCourse, currentUserID, userHash, responseBodyArrayList))
	{
	Int32 ownerID = 0;
	sqlQuery = "select OwnerID from TransIndex where TransID = "+iTransID;
	scalar = SubmitSqlExecuteScalar (sqlQuery, userHash);
	if (scalar != null)
		{
		ownerID = (Int32)scalar;
		}//end if successfully found owner
	if (IsUserTeamTeacherInCourse(currentUserCourse, ownerID, userHash, responseBodyArrayList))
		{
		isDenied = false;
		}//end if the owner of the translation is a fellow team teacher
	//grant it, too, if the owner of the translation owns the course:
	Int32 courseOwnerID = GetInstructorIDofCourse(currentUserCourse, userHash, responseBodyArrayList);
	if (courseOwnerID == ownerID)
		{
		isDenied = false;
		}//end if the course owner owns the translation
	}//end if this user is allowed to co-teach
if (isDenied)
	{
	AppendHtmlTotalFeedbackMessage("Translation Access Denied", "You may not edit this translation", "because you do not own it.", "If you think you should own it,", "consult with your Serf system staff.", userHash, responseBodyArrayList);
	return;
	}//end permission not granted
//now we have a valid translation with adequate permissions

displayGutsOfEditTranslationForm(TransID, Section, KeyLastEdited, userHash, responseBodyArrayList);

return;
}//end displayEditTranslationForm

}//end class Translations
}//end namespace Serf
