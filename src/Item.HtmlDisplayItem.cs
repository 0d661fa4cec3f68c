/*
 * Renders one stored item as HTML by appending markup strings to responseBodyArrayList through
 * inherited Begin, Append and Conclude helpers. HtmlDisplayItem loads the item's element rows into
 * parallel lists and picks the form and outer tables from purpose and category. It then walks the
 * elements in order; each type either emits markup or updates shared loop state such as open
 * tables, panel depth, queued hidden fields, retrieved DataSet tables, sequencer counters and
 * condition stacks. Afterwards it closes what is still open and adds default answer controls,
 * hidden fields and notices. On a syllabus it may replace its own output with a branch
 * destination. Embedded-item elements recurse, and EscapeSqlLiteral doubles quotes in retrieval
 * values.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using static Serf.c;

namespace Serf
{

//··························································
// Item
//··························································

	/**
	* contains methods for displaying an <code>Item</code>
	*/
public partial class Item : Utility
{


//··························································
// htmlDisplayItem
//··························································

	/**
	* retrieves an <code>Item</code> from the database and 
	* converts it to HTML for display to a user
	*
	* @param sItemID			ID of item as String
	* @param iPurpose			what overall display mode is being used
	* @param iDisplayPrintControl		whether display is formatted for printing
	* @param iColumnControl		what columns mode is being used
	* @param sVar1				passed variable 1 as string
	* @param sVar2				passed variable 2 as string
	* @param sVar3				passed variable 3 as string
	* @param sVar4				passed variable 4 as string
	* @param sVar5				passed variable 5 as string
	* @param sVar6				passed variable 6 as string
	* @param sVar7				passed variable 7 as string
	* @param sResponseToDisplay	response to be displayed in judgement of response display mode
	* @param userHash			session information
	* @param responseBodyArrayList	accumulates output processed for display
	*/
public void HtmlDisplayItem(
	string sItemID,
	int iPurpose,
	int iDisplayPrintControl,
	int iColumnControl,
	string sVar1,
	string sVar2,
	string sVar3,
	string sVar4,
	string sVar5,
	string sVar6,
	string sVar7,
	string sResponseToDisplay,
	Hashtable userHash,
	ArrayList responseBodyArrayList)
{
	// The category decides the type label, which form wraps the output, table sizing and borders,
	// and which default answer controls are added after the elements are walked.
	int		iItemCategory = GetTestItemCategory(sItemID, userHash);		
	
	// The session hash must hold boxed ints under ID and Level, since unboxing a missing entry
	// throws. iUserID feeds user lookups and the SerfUserID token, and an iLevel of 3 or less lets
	// error advisories appear in the page.
	int iUserID = (int)userHash["ID"];
	int iLevel = (int)userHash["Level"];

	// The current command is compared with each image panel link's command to decide whether that
	// link shows its alternate image.
	string sSwitch = (string) userHash["Command"];
	// Set when a sequencer pass finds no row at the current set index. While it is true, headings,
	// pictures, panel elements, spacers, branch elements and the DB action button are skipped. DB
	// display, URL and edit fields clear it before re-checking their row, and finishing a
	// sequencer clears it.
	bool	suppressDataLayerControl = false;

	// Stack of begin-do-on-condition outcomes, 1 for met and 2 for failed; while bBranch is true
	// the element loop skips everything except the four condition markers.
	ArrayList iBranchOnConditionArrayList = new ArrayList();
	bool bBranch = false;

	// Values set by assign elements, keyed by name; a begin-if element whose text equals a key
	// compares the stored value directly instead of resolving a tilde variable.
	Hashtable boundVariables = new Hashtable();

	// Stack and skip flag for if blocks, kept the same way as the do-on-condition pair but
	// separately, so the two kinds of block nest independently.
	ArrayList iIfBlockConditionArrayList = new ArrayList();
	bool bIf = false;

	SqlDataReader dr;

	// Image paths for the slider stops: left end, repeated middle images, centre and right end;
	// paths not starting with http get the web directory in front.
	string sImageFilespecLeft = (string)userHash["SliderLeft"];
	string sImageFilespecLeftWidth = (string)userHash["SliderLeftWidth"];
	string sImageFilespecLeftHeight = (string)userHash["SliderLeftHeight"];
	
	string sImageFilespecMiddle = (string)userHash["SliderMiddle"];
	string sImageFilespecMiddleWidth = (string)userHash["SliderMiddleWidth"];
	string sImageFilespecMiddleHeight = (string)userHash["SliderMiddleHeight"];
	
	string sImageFilespecCenter = (string)userHash["SliderCenter"];
	string sImageFilespecCenterWidth = (string)userHash["SliderCenterWidth"];
	string sImageFilespecCenterHeight = (string)userHash["SliderCenterHeight"];
	
	string sImageFilespecRight = (string)userHash["SliderRight"];
	string sImageFilespecRightWidth = (string)userHash["SliderRightWidth"];
	string sImageFilespecRightHeight = (string)userHash["SliderRightHeight"];

	// Default background for panel tables and cells, used whenever a panel element supplies -1 or
	// an empty colour.
	string sTopColor = (string)userHash["Col2BG"];
		
	string sRadioButtonLabel = "";
	string sTypeName = "";
	// Translated type label for the grey header row; a category not listed in this chain leaves it
	// empty.
	if (iItemCategory == ITEM_TRUE_FALSE)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemTrueFalseType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_MULT_CHOICE)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemMultChoiceType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_FILLIN)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemFillinType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_SHORT_ANSWER)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemShortAnsType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_SLIDER)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemSliderType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_EXPOSITORY)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemExpoType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_IMAGE_MAP)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemImageMapType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_CONTROL_PANEL)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemControlPanelType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_MENU_BAR)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemMenuBarType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_BANNER)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemBannerType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_TRAILER)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemTrailerType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_LEFT_SIDEBAR)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemLeftSidebarType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_RIGHT_SIDEBAR)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemRightSidebarType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_LOGON_FORM)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemLogonFormType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_LOGOUT_FORM)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemLogoutFormType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_COLUMN)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemTableType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_SCORED_EXTERNAL)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemScoredExternalType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_UNSCORED_EXTERNAL)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemUnscoredExternalType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_TICKET_OFFICE)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemTicketOfficeType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_DATABASE_VIEWER)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemDatabaseViewerType, userHash, responseBodyArrayList);
	}
	else if (iItemCategory == ITEM_SEARCH_FORM)
	{	sTypeName = GetTranslatedOrDefaultText(TRANS_ItemSearchFormType, userHash, responseBodyArrayList);
	}
	
	// Parallel lists filled by collectItemEntriesIntoArrayLists; one index describes one element
	// across all of them, so they must stay equal in length. The loop reads type, text, position,
	// feedback and wrongback from them.
	ArrayList modTypeArrayList = new ArrayList();
	ArrayList modFieldArrayList = new ArrayList();
	ArrayList modIndexArrayList = new ArrayList();
	ArrayList modPositionArrayList = new ArrayList();
	ArrayList modFeedbackArrayList = new ArrayList();
	ArrayList modWrongbackArrayList = new ArrayList();
	
	// Per-element working values: iType, field, item, field2 and field3 are reloaded at the start
	// of each pass, while fVar is scratch text reused by many branches.
	int iType = -1;
	string field = "";
	int item = -1;
	string field2 = null;
	string field3 = null;
	string fVar = "";
	// iDB collects tables filled by retrieve-record elements or copied from search results;
	// display, edit, menu, entry and sequencer elements read rows from it by table name, and its
	// rows are cleared after the walk.
	DataSet iDB = null;
	DataSet iSearchQuery = null;
	// Set by the first branch-on-condition element that fires; later branch elements are ignored
	// once it is non-empty, and it is acted on only after the walk and only on a syllabus.
	string sBranchDestination = "";
	string sBranchVariables = "";

	// Output count before this item writes anything. A syllabus branch removes everything from
	// this index onward, so markup the caller appended earlier survives.
	int currBackValuesBegin = responseBodyArrayList.Count;

	// Used after the walk to look up the item's time limit in its pool and the current skip
	// setting.
	Exam iExam = new Exam();

// read data from DB
	collectItemEntriesIntoArrayLists(sItemID, modTypeArrayList, modFieldArrayList, modIndexArrayList, modPositionArrayList, modFeedbackArrayList, modWrongbackArrayList, userHash, responseBodyArrayList);

// get item's title
	string sItemTitle = GetItemTitle(sItemID, userHash, responseBodyArrayList);

// prepare to display formatted HTML
	bool bFormBegun = false;

	// A judging form wraps ordinary question categories outside grade and feedback views; layout,
	// logon, column, external, ticket office, search and viewer categories open their own forms
	// below or none. Survey review posts to ChangeSurveyAnswer with the item ID as the page
	// fragment, everything else posts to Judge.
	if ((iPurpose != DISPLAYforGRADE)
		&& (iPurpose != DISPLAYforFEEDBACKS)
		&& (iItemCategory != ITEM_CONTROL_PANEL)
		&& (iItemCategory != ITEM_MENU_BAR)
		&& (iItemCategory != ITEM_BANNER)
		&& (iItemCategory != ITEM_TRAILER)
		&& (iItemCategory != ITEM_LEFT_SIDEBAR)
		&& (iItemCategory != ITEM_RIGHT_SIDEBAR)
		&& (iItemCategory != ITEM_LOGON_FORM)
		&& (iItemCategory != ITEM_LOGOUT_FORM)
		&& (iItemCategory != ITEM_COLUMN)
		&& (iItemCategory != ITEM_SCORED_EXTERNAL)
		&& (iItemCategory != ITEM_UNSCORED_EXTERNAL)
		&& (iItemCategory != ITEM_TICKET_OFFICE)
		&& (iItemCategory != ITEM_SEARCH_FORM) 
		&& (iItemCategory != ITEM_DATABASE_VIEWER) )
	{
		if (iPurpose == DISPLAYforSURVEY_REVIEW)
		{
			BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?ChangeSurveyAnswer#" + sItemID, responseBodyArrayList);
		}
		else
		{
			BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?Judge", responseBodyArrayList);
		}
		// Records that a form is open so it is closed once after the walk: before the outer body
		// table on a syllabus, after it otherwise.
		bFormBegun = true;
	}

	// The ticket office form posts to Register and, unlike the judging form, opens for grade and
	// feedback purposes too.
	if (iItemCategory == ITEM_TICKET_OFFICE)
	{
		BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?Register", responseBodyArrayList);
		bFormBegun = true;
	}

	// User record values, read only for database viewer and search form items; other categories
	// keep them empty, so SerfFirstName and similar tokens in SQL, filters and conditions are
	// replaced by empty text.
	string sDataRetrieveRecordUserFirstName = "";
	string sDataRetrieveRecordUserLastName = "";
	string sDataRetrieveRecordUserEmail = "";
	string sDataRetrieveRecordUserName = "";
	string sDataRetrieveRecordPassword = "";

	// Sequencer state: sequencerCurrentSet is the row index read from each table,
	// sequencerCurrentStep counts passes from 1, blownControllingParameter is the begin element's
	// index to jump back to, and blownControllingParameterCount numbers the sequencers begun so
	// far.
	int sequencerCurrentSet = 0;
	int blownControllingRepetitionCount = 0;
	int blownControllingParameter = -1;
	int blownControllingParameterCount = 0;
	int sequencerCurrentStep = 0;
	bool sequencingMode = false;

	// The viewer form posts to UpdateDatabaseViewer, and the signed-in user's record is loaded for
	// token substitution.
	if (iItemCategory == ITEM_DATABASE_VIEWER)
	{
		BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?UpdateDatabaseViewer", responseBodyArrayList);
		bFormBegun = true;
		
		// Only the first returned row is used and each column is cast to string, so the columns
		// must hold non-null strings; with no row the values stay empty.
		fVar = "Select * from users where UserID = " + iUserID;
		dr = SubmitSqlExecuteReader(fVar, true, userHash);
		if (dr != null)
		{
			if (dr.Read())
			{
				sDataRetrieveRecordUserName = (string)dr["SerfName"];
				sDataRetrieveRecordUserFirstName = (string)dr["FirstName"];
				sDataRetrieveRecordUserLastName = (string)dr["LastName"];
				sDataRetrieveRecordUserEmail = (string)dr["Email"];
				sDataRetrieveRecordPassword = (string) dr["Password"];
			}
			// The reader is closed before any later reader is opened by the element loop.
			dr.Close();
		}
	}

	// Same user lookup as the viewer, with the form posting to ProcessSearchForm instead.
	if (iItemCategory == ITEM_SEARCH_FORM)
	{
		BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?ProcessSearchForm", responseBodyArrayList);
		bFormBegun = true;
		
		fVar = "Select * from users where UserID = " + iUserID;
		dr = SubmitSqlExecuteReader(fVar, true, userHash);
		if (dr != null)
		{
			if (dr.Read())
			{
				sDataRetrieveRecordUserName = (string)dr["SerfName"];
				sDataRetrieveRecordUserFirstName = (string)dr["FirstName"];
				sDataRetrieveRecordUserLastName = (string)dr["LastName"];
				sDataRetrieveRecordUserEmail = (string)dr["Email"];
				sDataRetrieveRecordPassword = (string) dr["Password"];
			}
			dr.Close();
		}
	}

	// Logon and logout items wrap their fields in forms posting to HomePage and LogOut
	// respectively.
	if (iItemCategory == ITEM_LOGON_FORM)
	{
		BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?HomePage", responseBodyArrayList);
		bFormBegun = true;
	}

	if (iItemCategory == ITEM_LOGOUT_FORM)
	{
		BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?LogOut", responseBodyArrayList);
		bFormBegun = true;
	}

	// External items in exam, strand, survey and diagnostic views get a spacer of 12 here and a
	// matching one after the form closes.
	if ((iItemCategory == ITEM_SCORED_EXTERNAL)
		|| (iItemCategory == ITEM_UNSCORED_EXTERNAL) )
	{
		if ((iPurpose == DISPLAYforEXAM)
			|| (iPurpose == DISPLAYforSTRAND)
			|| (iPurpose == DISPLAYforSURVEY)
			|| (iPurpose == DISPLAYforDIAGNOSTIC) )
		{
			AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
		}
	}
	
// set borders for tables
	int bTable = 1;
	// Body table border starts at 1 and drops to 0 for the edit, syllabus, grade, change, review
	// and feedback purposes; spacing and padding may be zeroed below together with the border.
	int cSpacing = 5;
	int cPadding = 2;

	if ((iPurpose == DISPLAYforSYLLABUS_EDIT)
		|| (iPurpose == DISPLAYforPOOL_EDIT)
		|| (iPurpose == DISPLAYforSYLLABUS)
		|| (iPurpose == DISPLAYforGRADE)
		|| (iPurpose == DISPLAYforCHANGE)
		|| (iPurpose == DISPLAYforSURVEY_REVIEW)
		|| (iPurpose == DISPLAYforFEEDBACKS) )
	{
		bTable = 0;
	}

// label area above item if editing item
	if (iPurpose == DISPLAYforITEM_EDIT)
	{
		// An anchor named preview and a Preview heading mark the rendered item inside the item
		// editor.
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "<a name=\"preview\"></a>", false, responseBodyArrayList);
		AppendHtmlHeading("Preview", true, false, 2, userHash, responseBodyArrayList);
	}
	
// get table width
	int iTableWidth = 600;
	// iTableWidth and tableWidthString are tracked separately: the number sizes the body and
	// heading tables, the string sizes panel tables. Purpose widths set here may be overridden by
	// the syllabus column rules below.
	string tableWidthString = "600";
	
	if (iPurpose == DISPLAYforSYLLABUS_EDIT)
	{
		iTableWidth = 580;
	}
	
	if (iPurpose == DISPLAYforSYLLABUS)
	{
		iTableWidth = 590;
	}

	if (iPurpose == DISPLAYforGRADE)
	{
		iTableWidth = 564;
	}

	// On a syllabus, column control below 2 narrows ordinary items to 470; column control 3 gives
	// sidebars width 0; otherwise width becomes 0 unless bCenteringDueToSidebar is set. Example: a
	// true/false item with column control 1 gets 470, while a banner with centering on keeps 590
	// as the number and 600 as the string.
	if ((iPurpose == DISPLAYforSYLLABUS_EDIT) || (iPurpose == DISPLAYforSYLLABUS) )
	{
		if ((iColumnControl < 2)
			&& (iItemCategory != ITEM_CONTROL_PANEL) 
			&& (iItemCategory != ITEM_MENU_BAR)
			&& (iItemCategory != ITEM_BANNER)
			&& (iItemCategory != ITEM_TRAILER)
			&& (iItemCategory != ITEM_COLUMN) )
		{
			iTableWidth = 470;
			tableWidthString = "470";
		}
		else if ((iColumnControl == 3)
			&& (iItemCategory == ITEM_LEFT_SIDEBAR) )
		{
			iTableWidth = 0;
			tableWidthString = "0";
		}
		else if ((iColumnControl == 3)
			&& (iItemCategory == ITEM_RIGHT_SIDEBAR) )
		{
			iTableWidth = 0;
			tableWidthString = "0";
		}
		else
		{
			if (!bCenteringDueToSidebar)
			{
				iTableWidth = 0;
				tableWidthString = "0";
			}
		}
	}
	
// keep track of data over loops

	bool userAnswerElementSatisfied = false;
	// Turns true once a true/false answer, answer or next button, slider, judgable image map area
	// or form submit element is handled, button elements counting even when printing hides them;
	// later buttons then do nothing and no default answer area is added.
	bool longAnswerSatisfied = false;
	// longAnswerSatisfied limits the item to one long-answer area. hasEnteredUserText records that
	// the form already carries an Answer input; if it stays false a hidden empty Answer field is
	// added later.
	bool hasEnteredUserText = false;
	string sWebDirectoryURL = sSerfWebDirectoryURL;
	// formatAsItemBody marks an open picture table and singlePassParaFormatMode an open
	// multiple-choice option table. Pictures close the option table and options close the picture
	// table before opening their own, so at most one is open between elements.
	bool formatAsItemBody = false;
	// Pending images recorded by element types 3 and 4; the next heading draws them around its
	// text and then clears them.
	string heading1 = "";
	string heading2 = "";
	string altTextHeading1 = "";
	string altTextHeading2 = "";
	bool singlePassParaFormatMode = false;

	// Panel arrays are indexed by nesting depth panelCount, which is incremented before first use,
	// so depth 1 is the outermost panel and index 0 is never assigned. Depth must stay below 100
	// or indexing throws.
	int panelArraySize = 100;
	// modPTOpen marks a panel table open at a depth, modPRClosed keeps the first argument used to
	// open it for the matching ConcludeHtmlTable, modPCClosed marks an open cell,
	// forceNextPanelNewline blocks the first row break after an explicit begin, and
	// forceNextPanelEnd requests a break before the next link.
	bool[] modPTOpen = new bool[panelArraySize];
	bool[] modPRClosed = new bool[panelArraySize];
	bool[] forceNextPanelNewline = new bool[panelArraySize];
	bool[] modPCClosed = new bool[panelArraySize];
	bool[] forceNextPanelEnd = new bool[panelArraySize];

	// Panel styling set by panel table elements persists for every later panel opened in this
	// call, including implicitly opened ones.
	int panelCount = 0;
	bool panelTableVisible = true;
	int panelTableBorder = 1;
	int panelTableCellSpacing = 0;
	int panelTableCellPadding = 3;
	int panelTableHeight = 0;
	string panelTableBackground = sTopColor;
	string panelCellBackground = sTopColor;
	string panelTableScreenTextColor = (string)userHash["ScreenTextColor"];
	int panelCellColSpan = 2;
	int panelCellRowSpan = 2;
	string leaderString = "";
	// sTableWidth sizes the outer body table; without sidebar centering it spans 100%, panel
	// tables get false as their first argument and panel width becomes 100% too.
	string sTableWidth = "" + iTableWidth;
	if (!bCenteringDueToSidebar)
	{
		sTableWidth = "100%";
		panelTableVisible = false;
		tableWidthString = "100%";
	}

// get side-enlargement image filenames if depicting a standalone item

	bool suppressTopBorderMarginsSidesWhenOnSyllabus = false;

	// When true the grey header row with type label and title is omitted: for an embedded item,
	// for layout and form categories on a syllabus, for image maps without judgable areas in
	// listed purposes, and when the session flags below say yes.
	if (iPurpose == DISPLAYasITEMinITEM)
	{
		suppressTopBorderMarginsSidesWhenOnSyllabus = true;
	}
	else
	{
		if (((iItemCategory == ITEM_CONTROL_PANEL)
				|| (iItemCategory == ITEM_MENU_BAR)
				|| (iItemCategory == ITEM_BANNER)
				|| (iItemCategory == ITEM_TRAILER)
				|| (iItemCategory == ITEM_LEFT_SIDEBAR)
				|| (iItemCategory == ITEM_RIGHT_SIDEBAR)
				|| (iItemCategory == ITEM_LOGON_FORM)
				|| (iItemCategory == ITEM_LOGOUT_FORM)
				|| (iItemCategory == ITEM_DATABASE_VIEWER)
				|| (iItemCategory == ITEM_SEARCH_FORM)
				|| (iItemCategory == ITEM_TICKET_OFFICE)
                || (iItemCategory == ITEM_COLUMN) )
			&& ( (iPurpose == DISPLAYforSYLLABUS) )
			)
		{
			suppressTopBorderMarginsSidesWhenOnSyllabus = true;
		}
		else
		{
			if (iItemCategory == ITEM_IMAGE_MAP)
			{
				if ( (iPurpose == DISPLAYforSYLLABUS)
					|| (iPurpose == DISPLAYforEXAM)
					|| (iPurpose == DISPLAYforSTRAND)
					|| (iPurpose == DISPLAYforSURVEY)
					|| (iPurpose == DISPLAYforDIAGNOSTIC) )
				{
					int n = GetNumberOfJudgablesForImageMap(sItemID, userHash, responseBodyArrayList);
					if (n == 0)
					{	suppressTopBorderMarginsSidesWhenOnSyllabus = true;
					}
				}
			}
		}
	}
	
//---
// Suppress border around headers on Strand and Survey pages; pay attention to NoBordersHeadersInComponent fields.
	string suppressBordersInStrands = (string)userHash["NoBordersHeadersInStrands"];
	// Each session flag is compared case-insensitively to yes, and a missing entry means no; the
	// same flags also zero the body table border, spacing and padding below.
	if (iPurpose == DISPLAYforSTRAND)
	{
		if ((suppressBordersInStrands != null) && (suppressBordersInStrands.ToLower().Equals("yes")))
		{	suppressTopBorderMarginsSidesWhenOnSyllabus = true;
		}
	}


	string suppressBordersInSurveys = (string)userHash["NoBordersHeadersInSurveys"];
	if ((iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW))
	{
		if ((suppressBordersInSurveys != null) && (suppressBordersInSurveys.ToLower().Equals("yes")))
		{	suppressTopBorderMarginsSidesWhenOnSyllabus = true;
		}
	}

	string suppressBordersInItemsInSyllabus = (string)userHash["NoBordHeadersInItemsOnSyl"];
	if (iPurpose == DISPLAYforSYLLABUS)
	{
		if ((suppressBordersInItemsInSyllabus != null) && (suppressBordersInItemsInSyllabus.ToLower().Equals("yes")))
		{	suppressTopBorderMarginsSidesWhenOnSyllabus = true;
		}
	}
//---

	if ((iPurpose == DISPLAYasITEMinITEM)
		|| ((iItemCategory == ITEM_IMAGE_MAP)
			&& ( (iPurpose == DISPLAYforSYLLABUS)
				|| (iPurpose == DISPLAYforEXAM)
				|| (iPurpose == DISPLAYforSTRAND)
				|| (iPurpose == DISPLAYforSURVEY)
				|| (iPurpose == DISPLAYforDIAGNOSTIC) ) )
			)
	{	bTable = 0;
		// Embedded items and listed image maps lose body table border, spacing, padding and width
		// entirely; for strand, survey and syllabus views the session flags zero the first three
		// but keep the width.
		cSpacing = 0;
		cPadding = 0;
		sTableWidth = "";
	}
	else if (iPurpose == DISPLAYforSTRAND)
	{
		if ((suppressBordersInStrands != null) && (suppressBordersInStrands.ToLower().Equals("yes")))
		{	bTable = 0;
			cSpacing = 0;
			cPadding = 0;
		}
	}
	else if ((iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW))
	{
		if ((suppressBordersInSurveys != null) && (suppressBordersInSurveys.ToLower().Equals("yes")))
		{	bTable = 0;
			cSpacing = 0;
			cPadding = 0;
		}
	}
	else if (iPurpose == DISPLAYforSYLLABUS)
	{
		if ((suppressBordersInItemsInSyllabus != null) && (suppressBordersInItemsInSyllabus.ToLower().Equals("yes")))
		{	bTable = 0;
			cSpacing = 0;
			cPadding = 0;
		}
	}

	// itemBodyColor from the session ItemBG entry backgrounds the outer body table.
	string itemBodyColor = (string)userHash["ItemBG"];
	bool noColspanTagNeeded = false;
	// The outer body table opens for every category except layout, viewer, search, logon, logout
	// and column items; noColspanTagNeeded records that its cell, row and table must be closed
	// after the walk.
	if ((iItemCategory != ITEM_CONTROL_PANEL)
		&& (iItemCategory != ITEM_MENU_BAR)
		&& (iItemCategory != ITEM_BANNER)
		&& (iItemCategory != ITEM_TRAILER)
		&& (iItemCategory != ITEM_LEFT_SIDEBAR)
		&& (iItemCategory != ITEM_RIGHT_SIDEBAR)
		&& (iItemCategory != ITEM_DATABASE_VIEWER)
		&& (iItemCategory != ITEM_SEARCH_FORM)
		&& (iItemCategory != ITEM_LOGON_FORM)
		&& (iItemCategory != ITEM_LOGOUT_FORM)
		&& (iItemCategory != ITEM_COLUMN) )
	{
		BeginHtmlSizedTable(bCenteringDueToSidebar, bTable, cSpacing, cPadding, 0, sTableWidth, itemBodyColor, responseBodyArrayList);
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
		noColspanTagNeeded = true;
	}

	if (!suppressTopBorderMarginsSidesWhenOnSyllabus)
	{
		// sTableWidth returns to the numeric width here, so later heading tables use the number
		// even when the body table spans 100%; the header table itself always uses 100% and a grey
		// background.
		sTableWidth = "" + iTableWidth;
		BeginHtmlSizedTable(true, 0, 0, 0, 0, "\"100%\"", "dddddd", responseBodyArrayList);
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
		// The type label and item title sit in two cells of one row.
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTypeName, false, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sItemTitle, false, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);
	}
	
// for each parameter type and value
	bool manualSelection = false;
	// passwordFieldCount numbers password inputs SerfPassword0, SerfPassword1 and so on.
	// leadFormFields and leadFormValues queue hidden name/value pairs from elements 47 and 49 to
	// 56 until a form submit element writes them into its own form and empties both.
	int passwordFieldCount = 0;
	ArrayList leadFormFields = new ArrayList();
	ArrayList leadFormValues = new ArrayList();

	// Walks the elements in stored order; an end-sequencer element may set i back to its begin
	// element, so a range of elements can repeat.
	for (int i = 0; i < modTypeArrayList.Count; i++)
	{
		iType = (int) modTypeArrayList[i];
		field = (string)modFieldArrayList[i];
		item = (int) modPositionArrayList[i];
		field2 = (string) modFeedbackArrayList[i];
		// Unless the element is one of the four condition markers, it is skipped while bBranch or
		// bIf is set; markers inside a skipped block are still processed, so every begin pushes
		// and every end pops.
		field3 = (string) modWrongbackArrayList[i];
		
	//---
	// skip everything inside a failed condition block up to its corresponding end
		if ((iType != ELEMENT_DB_BEGIN_DO_ON_CONDITION)
			&& (iType != ELEMENT_DB_END_DO_ON_CONDITION)
			&& (iType != ELEMENT_BEGIN_IF_BLOCK)
			&& (iType != ELEMENT_END_IF_BLOCK) )
		{	if ((bBranch == true) || (bIf == true))
			{	continue;
			}
		}
	//---
		if ((iType == 1) && (!suppressDataLayerControl))		// heading
		{
			// A heading (type 1) first closes any open option or picture table, so the heading is
			// not drawn inside them.
			if (singlePassParaFormatMode)
			{
				ConcludeHtmlTable(responseBodyArrayList, true);
				singlePassParaFormatMode = false;
			}
			if (formatAsItemBody)
			{
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				formatAsItemBody = false;
			}
			// A spacer of 7 precedes every heading.
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			// With a pending image the heading goes into its own table row, the image before, the
			// text and the image after each taking a cell.
			if ((heading1 != "") || (heading2 != ""))
			{	BeginHtmlSizedTable(true, 0, 0, 7, 0, sTableWidth, "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);	
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			}
			if (heading1 != "")
			{	leaderString = "<img src=\"";
				if (!heading1.StartsWith("http"))
				{	leaderString = leaderString + sWebDirectoryURL;
				}
				leaderString = leaderString + heading1 + "\" ";
				if (altTextHeading1.Length > 0)
				{	leaderString = leaderString + "alt=\"" + altTextHeading1 + "\" ";
				}
				leaderString = leaderString + "border=0>";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			}
			// A ~~file~~ prefix means the text after its 8 characters is passed to
			// GetSegmentsFromLongStringIntoString; otherwise special codes are replaced. Example:
			// ~~file~~17 passes 17.
			if (field.StartsWith("~~file~~"))
			{	field = GetSegmentsFromLongStringIntoString(field.Substring(8), true, userHash, responseBodyArrayList);
			}
			else
			{	field = ReplaceSerfSpecialCodesInText(field, userHash, responseBodyArrayList);
			}

			// Position 1 passes true as the last AppendHtmlText argument, any other position
			// false; hex codes are converted back to characters either way.
			if (item == 1)
			{	AppendHtmlText("", SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(field, false), true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(field, false), false, responseBodyArrayList);
			}
			if (heading2 != "")
			{	ConcludeHtmlTableCell(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				leaderString = "<img src=\"";
				if (!heading2.StartsWith("http"))
				{	leaderString = leaderString + sWebDirectoryURL;
				}
				leaderString = leaderString + heading2 + "\" ";
				if (altTextHeading2.Length > 0)
				{	leaderString = leaderString + "alt=\"" + altTextHeading2 + "\" ";
				}
				leaderString = leaderString + "border=0>";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
			}
			if ((heading1 != "") || (heading2 != ""))
			{	ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}
			// Pending images apply to this heading only.
			heading1 = "";
			heading2 = "";
		}
	//---
		else if ((iType == 2) && (!suppressDataLayerControl))		// picture
		{
			// Pictures (type 2) share one body table: the first opens it, and later pictures join
			// the same cell until a heading, answer element or the end of the walk closes it.
			if (singlePassParaFormatMode)
			{
				ConcludeHtmlTable(responseBodyArrayList, true);
				singlePassParaFormatMode = false;
			}
			if (formatAsItemBody == false)
			{
				BeginHtmlSizedTable(true, 0, 0, 7, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				formatAsItemBody = true;
			}
			leaderString = "<img src=\"";
			if (!field.StartsWith("http")) {	leaderString += sWebDirectoryURL; }
			leaderString = leaderString + field + "\" border=0>";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
		}
	//---
		else if ((iType == 3) && (!suppressDataLayerControl))		// image before next heading
		{
			// Types 3 and 4 only record an image and its hex-decoded alt text; they take effect at
			// the next heading and are replaced if another of the same type comes first.
			heading1 = field;
			altTextHeading1 = ConvertHtmlHexCodesToChars(field3, false);
		}
	//---
		else if ((iType == 4) && (!suppressDataLayerControl))		// image after next heading
		{
			// Same as type 3, for the image placed after the heading text.
			heading2 = field;
			altTextHeading2 = ConvertHtmlHexCodesToChars(field3, false);
		}
	//---
		else if (iType == 5)		// true or false answer
		{
			// A true/false answer (type 5) is drawn only for true/false items and only once: a
			// spacer row, True and False radio buttons named Answer, another spacer row, then the
			// answer control.
			if (singlePassParaFormatMode)
			{
				ConcludeHtmlTable(responseBodyArrayList, true);
				singlePassParaFormatMode = false;
			}
			if (formatAsItemBody)
			{	ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				formatAsItemBody = false;
			}
			if ((iItemCategory == ITEM_TRUE_FALSE) && (userAnswerElementSatisfied == false))
			{
				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

				manualSelection = false;
				// In survey review the radio matching the stored response is pre-selected, so
				// sResponseToDisplay must then be non-null.
				if ((iPurpose == DISPLAYforSURVEY_REVIEW) && (sResponseToDisplay.Equals("True")))
				{	manualSelection = true;
				}
				sRadioButtonLabel = GetTranslatedOrDefaultText(TRANS_ItemTrue, userHash, responseBodyArrayList);
				AppendHtmlRadioButton("Answer", "True", manualSelection, sRadioButtonLabel, responseBodyArrayList);
				
				manualSelection = false;
				if ((iPurpose == DISPLAYforSURVEY_REVIEW) && (sResponseToDisplay.Equals("False")))
				{	manualSelection = true;
				}
				sRadioButtonLabel = GetTranslatedOrDefaultText(TRANS_ItemFalse, userHash, responseBodyArrayList);
				AppendHtmlRadioButton("Answer", "False", manualSelection, sRadioButtonLabel, responseBodyArrayList);

				hasEnteredUserText = true;

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

				// Grade and feedback views show a boxed Answer label instead of a button; printing
				// shows neither, yet the answer element still counts as done.
				if ((iPurpose == DISPLAYforGRADE) || (iPurpose == DISPLAYforFEEDBACKS) )
				{	BeginHtmlSizedTable(true, 1, 0, 0, 0, "", "dddddd", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					sRadioButtonLabel = " " + GetTranslatedOrDefaultText(TRANS_ItemAnswer, userHash, responseBodyArrayList) + " ";
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sRadioButtonLabel, true, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				}
				else if (iDisplayPrintControl != MODULE_DISPLAY_FOR_PRINTING)
				{
					sRadioButtonLabel = GetTranslatedOrDefaultText(TRANS_ItemAnswer, userHash, responseBodyArrayList);
					AppendHtmlSubmitButton(sRadioButtonLabel, false, responseBodyArrayList);
					hasEnteredUserText = true;
				}

				userAnswerElementSatisfied = true;
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}
		}
	//---
		else if ((iType == 8) || (iType == 9))		// multiple choice answers
		{
			// Multiple-choice options (types 8 and 9) close a picture table and share one option
			// table: the first option opens it with a spacer row, later options add rows until
			// another element or the end closes it.
			if (formatAsItemBody)
			{	ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				formatAsItemBody = false;
			}
			if (!singlePassParaFormatMode)
			{
				BeginHtmlSizedTable(true, 0, 0, 2, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				singlePassParaFormatMode = true;
			}
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 1, 1, "", null);
			// Each radio value is the option's element index i, not its ordinal among options.
			// Example: options at elements 3, 4 and 5 submit 3, 4 or 5, and survey review
			// pre-selects the one whose index equals the stored response.
			sRadioButtonLabel = "" + i;
			fVar = field;
			fVar = ReplaceSerfSpecialCodesInText(fVar, userHash, responseBodyArrayList);
			// Special codes are replaced before the ~~file~~ check here, the reverse of the
			// heading order.
			if ((fVar.Trim().CompareTo("") != 0) && (fVar.StartsWith("~~file~~")))
			{	fVar = GetSegmentsFromLongStringIntoString(fVar.Substring(8), true, userHash, responseBodyArrayList);
			}
			manualSelection = false;
			if ((iPurpose == DISPLAYforSURVEY_REVIEW) && (sResponseToDisplay.Equals(sRadioButtonLabel)))
			{	manualSelection = true;
			}
			AppendHtmlRadioButton("Answer", sRadioButtonLabel, manualSelection, "", responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, fVar, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			hasEnteredUserText = true;
		}
	//---
	// answer and next buttons
		else if ((iType == 10)
			|| (iType == 15)
			|| (iType == 17)
			|| (iType == 24) )
		{
			// Answer and next buttons (types 10, 15, 17, 24) close open body tables, then draw
			// only if no answer element is done yet; type 24 uses the Next label, the others
			// Answer.
			if (singlePassParaFormatMode)
			{
				ConcludeHtmlTable(responseBodyArrayList, true);
				singlePassParaFormatMode = false;
			}
			if (formatAsItemBody)
			{	
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				formatAsItemBody = false;
			}
			// Printing counts as already answered, so no button is drawn.
			if (iDisplayPrintControl == MODULE_DISPLAY_FOR_PRINTING)
			{	userAnswerElementSatisfied = true;
			}
			if (userAnswerElementSatisfied == false)
			{
				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			
				if ((iPurpose == DISPLAYforGRADE) || (iPurpose == DISPLAYforFEEDBACKS) )
				{	BeginHtmlSizedTable(true, 1, 0, 0, 0, "", "dddddd", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					if (iType == 24)
					{	fVar = " " + GetTranslatedOrDefaultText(TRANS_ItemNext, userHash, responseBodyArrayList) + " ";
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, fVar, true, responseBodyArrayList);
					}
					else
					{	fVar = " " + GetTranslatedOrDefaultText(TRANS_ItemAnswer, userHash, responseBodyArrayList) + " ";
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, fVar, true, responseBodyArrayList);
					}
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				}
				else
				{	
					if (iType == 24)
					{	fVar = " " + GetTranslatedOrDefaultText(TRANS_ItemNext, userHash, responseBodyArrayList) + " ";
						AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
					}
					else
					{	fVar = " " + GetTranslatedOrDefaultText(TRANS_ItemAnswer, userHash, responseBodyArrayList) + " ";
						AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
					}
					hasEnteredUserText = true;
				}
				userAnswerElementSatisfied = true;
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}
		}
	//---
		else if (iType == 11)		// fill-in answer
		{
			// Fill-in (type 11) uses the position as input width, 15 when it is -1, with a maximum
			// length of 250. It does not mark the answer element done, so an Answer button can
			// still be added after the walk.
			int width = 15;
			if (item != -1)
			{	width = item;
			}
			string sTFVar3 = null;
			if (iPurpose == DISPLAYforSURVEY_REVIEW)
			{	sTFVar3 = sResponseToDisplay;
			}
			// Printing writes the survey-review response underlined as text; outside review it is
			// null and concatenates as empty.
			if (iDisplayPrintControl == MODULE_DISPLAY_FOR_PRINTING)
			{	AppendHtmlText("", SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(" <u>" + sTFVar3 + "</u> ", false), false, responseBodyArrayList);
			}
			else
			{	AppendHtmlField("", INPUT_TYPE_TEXT, "Answer", sTFVar3, width, 250, false, responseBodyArrayList);
			}
			hasEnteredUserText = true;
			// Non-blank element text follows the input; hex codes are decoded only for ~~file~~
			// content.
			if (field.Trim().CompareTo("") != 0)
			{	field = ReplaceSerfSpecialCodesInText(field, userHash, responseBodyArrayList);
				if (field.StartsWith("~~file~~"))
				{	field = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(field.Substring(8), true, userHash, responseBodyArrayList), false);
				}
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, field, false, responseBodyArrayList);
			}
		}
	//---
		else if (iType == 16)		// long answer
		{
			// Long answer (type 16): only the first is drawn. Width is the position, 50 when -1;
			// height is the numeric feedback, 5 when blank, and non-numeric feedback makes
			// Convert.ToInt32 throw.
			if (longAnswerSatisfied == false)
			{
				int width = 50;
				if (item != -1)
				{	width = item;
				}
				int height = 5;
				if ((field2 != null) && (field2.Trim().CompareTo("") != 0))
				{	height = Convert.ToInt32(field2);
				}
				string sTFVar3 = null;
				if (iPurpose == DISPLAYforSURVEY_REVIEW)
				{	sTFVar3 = sResponseToDisplay;
				}
				// Printing replaces the text area with the response in red Arial, formatted for
				// HTML appearance.
				if (iDisplayPrintControl == MODULE_DISPLAY_FOR_PRINTING)
				{	AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
					sTFVar3 = FormatAsciiForHtmlAppearance(sTFVar3, true, true);
					sTFVar3 = "<font color=\"#FF0000\" face=\"Arial\">" + sTFVar3 + "</font>";
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sTFVar3, false), false, responseBodyArrayList);
				}
				else
				{	BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlTextArea("Answer", height, width, sTFVar3, true, false, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				}
				longAnswerSatisfied = true;
			}
		}
	//---
		else if (iType == 22)		// slider
		{
			// A slider (type 22) is drawn once, then marks the answer element done.
			if (userAnswerElementSatisfied == false)
			{
				// Labels come from this item's rows with Parameter 23, one per stop, taken from
				// Wrongback and trimmed; with no rows one empty label is added so the centre stop
				// still has one.
				ArrayList sliderLabels = new ArrayList();
				int k = 0;
				int iItemIDNumber;
				dr = null;
				// A non-numeric item ID skips the query, leaving k at 0.
				if (int.TryParse(sItemID, out iItemIDNumber))
				{	fVar = "Select * from Items where ItemID = " + iItemIDNumber + " and Parameter = 23";
					dr = SubmitSqlExecuteReader(fVar, true, userHash);
				}
				if (dr != null)
				{
					while (dr.Read())
					{	
						k++;
						fVar = ConvertHtmlHexCodesToChars((string) dr["Wrongback"], false);
						sliderLabels.Add(fVar.Trim());
					}
					dr.Close();
				}
				if (k == 0)
				{	sliderLabels.Add("");
				}
				// Stops beyond left, centre and right become middle images split around the
				// centre, the smaller half first. Example: k = 6 gives numberInTop 1 and
				// numberInCenter 2, drawn left, middle, centre, middle, middle, right; k = 2 gives
				// left and centre; k = 1 or 0 gives only the centre.
				int numberInTop = 0;
				int numberInCenter = 0;
				if (k > 3)
				{	numberInTop = (k - 3) / 2;
					numberInCenter = k - 3 - numberInTop;
				}

			// make table
				int p;
				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

                // Element text before the stops and feedback text after them frame the slider,
                // each in its own cell.
                if (field != null)
                {
				    leaderString = ConvertHtmlHexCodesToChars(field, false) + "&nbsp;";
				    AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
                }

				// sParams follows the stop number with item ID, purpose and sVar1 to sVar6, plus
				// sVar7 in survey review. Example: stop 2 of item 12 requests Slider2.12 followed
				// by purpose and variables; survey review uses ChangeSurveySlider instead.
				string sParams = "." + sItemID + "." + iPurpose + "." + sVar1 + "." + sVar2 + "." + sVar3 + "." + sVar4 + "." + sVar5 + "." + sVar6;
				if (iPurpose == DISPLAYforSURVEY_REVIEW)
				{	sParams += "." + sVar7;
				}
				// Grade and feedback views draw the stop images without anchors.
				bool showLink = true;
				if ((iPurpose == DISPLAYforGRADE) || (iPurpose == DISPLAYforFEEDBACKS) )
				{	showLink = false;
				}
				string sIdentification = "Slider";
				if (iPurpose == DISPLAYforSURVEY_REVIEW)
				{	sIdentification = "ChangeSurveySlider";
				}
				
				// Labels are read at t before the increment and links use t after it, so label 0
				// goes with stop 1 and stop numbers run from 1 to the image count.
				int t = 0;
				if (k > 1)
				{
					fVar = (string) sliderLabels[t];
					t++;					
					if (showLink)
					{	leaderString = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?" + sIdentification + t + sParams + "\">";
					}
					else
					{	leaderString = "";
					}
					leaderString = leaderString + "<img src=\"";
					if ((sImageFilespecLeft != null) && (!sImageFilespecLeft.StartsWith("http")))  {	leaderString = leaderString + sWebDirectoryURL; }
					leaderString = leaderString + sImageFilespecLeft + "\" ";
					if (fVar.Length > 0)
					{	leaderString = leaderString + "alt=\"" + fVar + "\" ";
					}
					leaderString = leaderString + "border=0>";
					if (showLink)
					{	leaderString = leaderString + "</a>";
					}

					ConcludeHtmlTableCell(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
				}
		
				for (p = 0; p < numberInTop; p++)
				{
					fVar = (string) sliderLabels[t];
					t++;
					if (showLink)
					{	leaderString = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?" + sIdentification + t + sParams + "\">";
					}
					else
					{	leaderString = "";
					}
					leaderString = leaderString + "<img src=\"";
					if ((sImageFilespecMiddle != null) && (!sImageFilespecMiddle.StartsWith("http"))) { leaderString = leaderString + sWebDirectoryURL; }
					leaderString = leaderString + sImageFilespecMiddle + "\" ";
					if (fVar.Length > 0)
					{	leaderString = leaderString + "alt=\"" + fVar + "\" ";
					}
					leaderString = leaderString + "border=0>";
					if (showLink)
					{	leaderString = leaderString + "</a>";
					}

					ConcludeHtmlTableCell(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
				}				
			
				fVar = (string) sliderLabels[t];
				t++;
				if (showLink)
				{	leaderString = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?" + sIdentification + t + sParams + "\">";
				}
				else
				{	leaderString = "";
				}
				leaderString = leaderString + "<img src=\"";
				if ((sImageFilespecCenter != null) && (!sImageFilespecCenter.StartsWith("http"))) { leaderString = leaderString + sWebDirectoryURL; }
				leaderString = leaderString + sImageFilespecCenter + "\" ";
				if (fVar.Length > 0)
				{	leaderString = leaderString + "alt=\"" + fVar + "\" ";
				}
				leaderString = leaderString + "border=0>";
				if (showLink)
				{	leaderString = leaderString + "</a>";
				}

				ConcludeHtmlTableCell(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);

				for (p = 0; p < numberInCenter; p++)
				{
					fVar = (string) sliderLabels[t];
					t++;
					if (showLink)
					{	leaderString = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?" + sIdentification + t + sParams + "\">";
					}
					else
					{	leaderString = "";
					}
					leaderString = leaderString + "<img src=\"";
					if ((sImageFilespecMiddle != null) && (!sImageFilespecMiddle.StartsWith("http"))) { leaderString = leaderString + sWebDirectoryURL; }
					leaderString = leaderString + sImageFilespecMiddle + "\" ";
					if (fVar.Length > 0)
					{	leaderString = leaderString + "alt=\"" + fVar + "\" ";
					}
					leaderString = leaderString + "border=0>";
					if (showLink)
					{	leaderString = leaderString + "</a>";
					}

					ConcludeHtmlTableCell(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
				}
			
				if (k > 2)
				{
					fVar = (string) sliderLabels[t];
					t++;
					if (showLink)
					{	leaderString = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?" + sIdentification + t + sParams + "\">";
					}
					else
					{	leaderString = "";
					}
					leaderString = leaderString + "<img src=\"";
					if ((sImageFilespecRight != null) && (!sImageFilespecRight.StartsWith("http"))) { leaderString = leaderString + sWebDirectoryURL; }
					leaderString = leaderString + sImageFilespecRight + "\" ";
					if (fVar.Length > 0)
					{	leaderString = leaderString + "alt=\"" + fVar + "\" ";
					}
					leaderString = leaderString + "border=0>";
					if (showLink)
					{	leaderString = leaderString + "</a>";
					}

					ConcludeHtmlTableCell(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
				}
                
                // Feedback text, when present, takes a final cell after the last stop.
                if (field2 != null)
                {
				    ConcludeHtmlTableCell(responseBodyArrayList);
				    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

				    leaderString = "&nbsp;" + ConvertHtmlHexCodesToChars(field2, false);
				    AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
                }
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				sliderLabels.Clear();
			}
			userAnswerElementSatisfied = true;
		}
	//---
		else if (iType == 30)		// image map with hot areas
		{
			// Image map (type 30) writes a map named Map plus the item ID from this item's rows
			// with Parameter 31, 32 or 33 in Position order, then the image that uses it.
			string sParams = "." + sItemID + "." + iPurpose + "." + sVar1 + "." + sVar2 + "." + sVar3 + "." + sVar4 + "." + sVar5 + "." + sVar6;
			bool showLink = true;
			if ((iPurpose == DISPLAYforGRADE) || (iPurpose == DISPLAYforFEEDBACKS) )
			{	showLink = false;
			}
			leaderString = "<map name=\"Map" + sItemID + "\">";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);

			int iItemIDNumber;
			dr = null;
			// A non-numeric item ID skips the query, leaving an empty map.
			if (int.TryParse(sItemID, out iItemIDNumber))
			{	fVar = "Select Parameter, Text, Position, Feedback, Wrongback from Items where ItemID = " + iItemIDNumber + " and (Parameter = 31 or Parameter = 32 or Parameter = 33) order by Position";
				dr = SubmitSqlExecuteReader(fVar, true, userHash);
			}
			if (dr != null)
			{
				while (dr.Read())
				{
					string sAltText = "";
					int iAreaParameter = (int) dr["Parameter"];
					string sCoords = (string) dr["Text"];
					if (sCoords != null)
					{	sCoords = sCoords.Trim();
					}
					string sHref = "";
					// Areas 31 and 32 link to Area, Position minus 1 and sParams relative to the
					// current page, e.g. Position 1 gives Area0 and the item parameters. They mark
					// the answer element done even in grade and feedback views, where showLink
					// leaves them without an href.
					if ((iAreaParameter == 31) || (iAreaParameter == 32))
					{
						int iAreaPosition = (int) dr["Position"];
						if (showLink)
						{	sHref = "Area" + (iAreaPosition - 1) + sParams;
						}
						userAnswerElementSatisfied = true;
						sAltText = (string) dr["Wrongback"];
					}
					else
					{
						// Area 33 takes a link command and alt text from the first two Wrongback
						// parts; a Feedback value other than empty or -1 becomes the href as is,
						// otherwise a non-empty command is appended to the Default.aspx query.
						string sAreaLink = GetValueFromDoubleTildeComboValue((string) dr["Wrongback"], 1);
						sAltText = GetValueFromDoubleTildeComboValue((string) dr["Wrongback"], 2);
						sAltText = ConvertHtmlHexCodesToChars(sAltText, false);
						string sAreaURL = (string) dr["Feedback"];
						if ((sAreaURL != null) && (sAreaURL.Length > 0) && (!sAreaURL.Equals("-1")))
						{	sAreaURL = sAreaURL.Trim();
							sHref = sAreaURL;
						}
						else if (sAreaLink.Length > 0)
						{	sHref = "http://" + sMyIPAddress + "/Default.aspx?" + sAreaLink;
						}
					}
					// Areas with no href are not written. Shape comes from the comma count: 3
					// commas (4 numbers) is Rect, 2 commas is Circle, any other count is Poly.
					// Example: 10,20,30,40 becomes Rect.
					if (sHref.Length > 0)
					{
						string sShape = "Poly";
						int tempINT = 0;
						for (int h = 0; h < sCoords.Length; h++)
						{	if (sCoords[h] == ',')
							{	tempINT++;
							}
						}
						if (tempINT == 3)
						{	sShape = "Rect";
						}
						else if (tempINT == 2)
						{	sShape = "Circle";
						}
						leaderString = "<area shape=\"" + sShape + "\" coords=\"" + sCoords + "\" ";
						if (sAltText.Length > 0)
						{	leaderString = leaderString + "alt=\"" + sAltText + "\" ";
						}
						leaderString = leaderString + "href=\"" + sHref + "\">";
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
					}
				}
				dr.Close();
			}
			leaderString = "</map>";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);

			leaderString = "";
			// Position 1 centres the image; alt text comes from wrongback unless it is empty or
			// -1.
			if (item == 1)
			{	leaderString += "<center>";
			}
			leaderString += "<img src=\"";
			if (!field.StartsWith("http")) {	leaderString += sWebDirectoryURL; }
			leaderString = leaderString + field + "\" border=0 usemap=\"#Map" + sItemID + "\"";
			if ((field3.Length > 0) && (!field3.Equals("-1")))
			{	leaderString = leaderString + " alt=\"" + ConvertHtmlHexCodesToChars(field3, false) + "\"";
			}
			leaderString += ">";
			if (item == 1)
			{	leaderString += "</center>";
			}
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
		}
	//---
		else if ((iType == 34) && (!suppressDataLayerControl))		// image hyperlink in panel
		{
			// Image link in a panel (type 34). With no panel table open at the current depth one
			// opens implicitly with the current styling and the depth rises; a cell opens if none
			// is open, otherwise a break is inserted when the previous link requested one.
			if (!modPTOpen[panelCount])
			{
				BeginHtmlSizedTable(panelTableVisible, panelTableBorder, panelTableCellSpacing, panelTableCellPadding, panelTableHeight, tableWidthString, panelTableBackground, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				panelCount++;
				modPTOpen[panelCount] = true;
				modPRClosed[panelCount] = panelTableVisible;
			}
			if (!modPCClosed[panelCount])
			{	BeginHtmlTableCell(responseBodyArrayList, panelCellRowSpan, panelCellColSpan, "", panelCellBackground);
				modPCClosed[panelCount] = true;
			}
			else if (forceNextPanelEnd[panelCount])
			{	AppendHtmlBreak(responseBodyArrayList);
				forceNextPanelEnd[panelCount] = false;
			}
			
			// Wrongback parts 1 to 3 hold link command, alt text and alternate image; the
			// alternate image defaults to the main one.
			string sLinkCommand = GetValueFromDoubleTildeComboValue(field3, 1);
			string sAltText = GetValueFromDoubleTildeComboValue(field3, 2);
			string sAlternateImage = GetValueFromDoubleTildeComboValue(field3, 3);
			if (sAlternateImage.Length == 0)
			{	sAlternateImage = field;
			}
			sAltText = ConvertHtmlHexCodesToChars(sAltText, false);

			string sImageName = field;
			// The alternate image is shown when the current command equals the link command or
			// DoesCommandBringUpObject returns true for the pair.
			if (sSwitch.Equals(sLinkCommand))
			{	sImageName = sAlternateImage;
			}
			if (DoesCommandBringUpObject(sSwitch, sLinkCommand, userHash, responseBodyArrayList))
			{	sImageName = sAlternateImage;
			}

			string sImageTag = "<img src=\"";
			if (!sImageName.StartsWith("http")) {	sImageTag += sWebDirectoryURL; }
			sImageTag = sImageTag + sImageName + "\" ";
			if (sAltText.Length > 0)
			{	sImageTag = sImageTag + "Alt=\"" + sAltText + "\" ";
			}
			sImageTag = sImageTag + "border=0>";
			// The href is the feedback text unless empty or -1, prefixed with the Default.aspx
			// query unless it starts with javascript: in any case; otherwise the link command;
			// otherwise the image stands alone.
			if ((field2.Length > 0) && (!field2.Equals("-1")))
			{	leaderString = "<a href=\"";
				if (!field2.ToLower().StartsWith("javascript:"))
				{	leaderString = leaderString + "http://" + sMyIPAddress + "/Default.aspx?";
				}
				leaderString = leaderString + field2 + "\">" + sImageTag + "</a>";
			}
			else if ((sLinkCommand.Length > 0) && (!sLinkCommand.Equals("-1")))
			{	leaderString = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?" + sLinkCommand + "\">" + sImageTag + "</a>";
			}
			else
			{	leaderString = sImageTag;
			}
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
			
			// Position 1 requests a break before the next link in this cell.
			forceNextPanelEnd[panelCount] = false;
			if (item == 1)
			{	forceNextPanelEnd[panelCount] = true;
			}
		}
	//---
		else if ((iType == 35) && (!suppressDataLayerControl))		// text hyperlink in panel
		{
			// Text link in a panel (type 35) opens panel table and cell the same way as an image
			// link.
			if (!modPTOpen[panelCount])
			{
				BeginHtmlSizedTable(panelTableVisible, panelTableBorder, panelTableCellSpacing, panelTableCellPadding, panelTableHeight, tableWidthString, panelTableBackground, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				panelCount++;
				modPTOpen[panelCount] = true;
				modPRClosed[panelCount] = panelTableVisible;
			}
			if (!modPCClosed[panelCount])
			{	BeginHtmlTableCell(responseBodyArrayList, panelCellRowSpan, panelCellColSpan, "", panelCellBackground);
				modPCClosed[panelCount] = true;
			}
			else if (forceNextPanelEnd[panelCount])
			{	AppendHtmlBreak(responseBodyArrayList);
				forceNextPanelEnd[panelCount] = false;
			}
			// ~~file~~ content is expanded, but unlike headings no special codes are replaced.
			if (field.StartsWith("~~file~~"))
			{	field = GetSegmentsFromLongStringIntoString(field.Substring(8), true, userHash, responseBodyArrayList);
			}

			leaderString = "";
			// Wrongback parts are link command, leading-space flag, trailing-space flag and CSS
			// class; a flag of 1 adds one space on that side.
			string sLinkCommand = GetValueFromDoubleTildeComboValue(field3, 1);
			string sLeadingSpace = GetValueFromDoubleTildeComboValue(field3, 2);
			string sTrailingSpace = GetValueFromDoubleTildeComboValue(field3, 3);
			string sCSC = GetValueFromDoubleTildeComboValue(field3, 4);
			if (sLeadingSpace.Equals("1"))
			{	field = " " + field;
			}
			if (sTrailingSpace.Equals("1"))
			{	field = field + " ";
			}

			// Here feedback and command must be longer than one character to make a link, while
			// the image link accepts a single character.
			if ((field2.Length > 1) && (!field2.Equals("-1")))
			{	leaderString = leaderString + "<a ";
				if ((sCSC != null) && (sCSC.Length > 0))
				{	leaderString = leaderString + "class=\"" + sCSC + "\" ";
				}
				leaderString = leaderString + "href=\"";
				if (!field2.ToLower().StartsWith("javascript:"))
				{	leaderString = leaderString + "http://" + sMyIPAddress + "/Default.aspx?";
				}
				leaderString = leaderString + field2 + "\">" + ConvertHtmlHexCodesToChars(field, false) + "</a>";
			}
			else if ((sLinkCommand.Length > 1) && (!sLinkCommand.Equals("-1")))
			{	leaderString = leaderString + "<a ";
				if ((sCSC != null) && (sCSC.Length > 0))
				{	leaderString = leaderString + "class=\"" + sCSC + "\" ";
				}
				leaderString = leaderString + "href=\"http://" + sMyIPAddress + "/Default.aspx?" + sLinkCommand + "\">" + ConvertHtmlHexCodesToChars(field, false) + "</a>";
			}
			else
			{	leaderString = leaderString + ConvertHtmlHexCodesToChars(field, false);
			}
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
			
			forceNextPanelEnd[panelCount] = false;
			// Position 1 requests a break before the next link; otherwise
			// RemoveLastCharFromLastStringInArray is applied and its returned list replaces the
			// local reference.
			if (item == 1)
			{	forceNextPanelEnd[panelCount] = true;
			}
			else
			{	responseBodyArrayList = RemoveLastCharFromLastStringInArray(responseBodyArrayList);
			}				
		}
	//---
		else if ((iType == 36) && (!suppressDataLayerControl))		// panel cell parameters
		{
			// Cell parameters (type 36) close the open cell, then start a new row when the text is
			// 2, unless a table was just opened here or an explicit begin panel blocked the first
			// break.
			bool fVar42 = false;
			if (!modPTOpen[panelCount])
			{	BeginHtmlSizedTable(panelTableVisible, panelTableBorder, panelTableCellSpacing, panelTableCellPadding, panelTableHeight, tableWidthString, panelTableBackground, responseBodyArrayList);
				fVar42 = true;
				BeginHtmlTableRow(responseBodyArrayList);
				panelCount++;
				modPTOpen[panelCount] = true;
				modPRClosed[panelCount] = panelTableVisible;
			}
			if (modPCClosed[panelCount])
			{	ConcludeHtmlTableCell(responseBodyArrayList);
			}
			if (forceNextPanelNewline[panelCount])
			{	fVar42 = true;
				forceNextPanelNewline[panelCount] = false;
			}
			if (field.Equals("2") && !fVar42)
			{	ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
			}
			// Position sets panelCellColSpan and numeric feedback panelCellRowSpan, -1 meaning 2;
			// both persist for cells later opened by links. Wrongback part 1 is the background
			// (empty or -1 gives sTopColor), part 2 the alignment, part 3 an optional style class.
			panelCellColSpan = item;
			int iRowSpan = Convert.ToInt32(field2);
			if (iRowSpan == -1)
			{	panelCellRowSpan = 2;
			}
			else
			{	panelCellRowSpan = iRowSpan;
			}
			panelCellBackground = GetValueFromDoubleTildeComboValue(field3, 1);
			if ((panelCellBackground.Length == 0) || (panelCellBackground.Equals("-1")))
			{	panelCellBackground = sTopColor;
			}
			string sCellAlign = GetValueFromDoubleTildeComboValue(field3, 2);
			string sStyleClass = GetValueFromDoubleTildeComboValue(field3, 3);
			if ((sStyleClass != null) && (sStyleClass.Length > 0))
			{	BeginHtmlTableCellWithStyleClass(sStyleClass, responseBodyArrayList, panelCellColSpan, panelCellRowSpan, sCellAlign, panelCellBackground);
			}
			else
			{	BeginHtmlTableCell(responseBodyArrayList, panelCellColSpan, panelCellRowSpan, sCellAlign, panelCellBackground);
			}
			// The new cell is marked open and any pending break request is cancelled.
			modPCClosed[panelCount] = true;
			forceNextPanelEnd[panelCount] = false;
		}
	//---
		else if ((iType == 37) && (!suppressDataLayerControl))		// panel table parameters
		{
			// Panel table parameters (type 37): numeric text is border, position is spacing,
			// numeric feedback is padding, applying to panels opened afterwards.
			panelTableBorder = Convert.ToInt32(field);
			panelTableCellSpacing = item;
			panelTableCellPadding = Convert.ToInt32(field2);
		}
	//---
		else if ((iType == 38) && (!suppressDataLayerControl))		// panel table background
		{
			// Sets the background for panel tables opened afterwards.
			panelTableBackground = field;
		}
	//---
		else if ((iType == 39) && (!suppressDataLayerControl))		// begin panel
		{
			// Begin panel (type 39) always opens a new table, nested if one is open. Text 0 means
			// no width, position 1 passes true as the first table argument, feedback is the
			// numeric height and wrongback -1 means sTopColor; the width persists for later
			// implicit panels.
			tableWidthString = field;
			if (tableWidthString.Equals("0"))
			{	tableWidthString = "";
			}
			if (item == 1)
			{	panelTableVisible = true;
			}
			else
			{	panelTableVisible = false;
			}
			panelTableHeight = Convert.ToInt32(field2);
			panelTableBackground = field3;
			if (panelTableBackground.Equals("-1"))
			{	panelTableBackground = sTopColor;
			}				
			BeginHtmlSizedTable(panelTableVisible, panelTableBorder, panelTableCellSpacing, panelTableCellPadding, panelTableHeight, tableWidthString, panelTableBackground, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			panelCount++;
			modPTOpen[panelCount] = true;
			modPRClosed[panelCount] = panelTableVisible;
			// Blocks the row break the first cell-parameters element would otherwise add.
			forceNextPanelNewline[panelCount] = true;
		}
	//---
		else if (iType == 40)		// control panel
		{
			// Control panel (type 40) replaces the session's panel list with this element's text;
			// position 1, 2 or 3 suppresses, moves below or moves above the default panel, and
			// other positions leave it. This and the other layout elements ignore
			// suppressDataLayerControl.
			RemoveAllPanelsFromControlPanelArrayList(userHash);
			if (item == 1)
			{	SuppressDefaultControlPanel(userHash);
			}
			else if (item == 2)
			{	PositionDefaultControlPanelBelow(userHash);
			}
			else if (item == 3)
			{	PositionDefaultControlPanelAbove(userHash);
			}
			AddPanelToControlPanelArrayList(field, userHash);
		}
	//---
		else if ((iType == 41) && (!suppressDataLayerControl))		// end panel
		{
			// End panel (type 41) closes the open cell, the row and the table at the current depth
			// using the stored first argument, then returns to the outer depth; at depth 0 it does
			// nothing.
			if (panelCount > 0)
			{
			    if (modPCClosed[panelCount])
			    {
				    ConcludeHtmlTableCell(responseBodyArrayList);
				    modPCClosed[panelCount] = false;
			    }
			    ConcludeHtmlTableRow(responseBodyArrayList);
			    bool tfVar1 = modPRClosed[panelCount];
			    ConcludeHtmlTable(responseBodyArrayList, tfVar1);

			    panelCount--;		
			}
		}
	//---
		else if ((iType == 42) && (!suppressDataLayerControl))		// embedded item
		{
			// Embedded item (type 42): the text is another item ID, rendered by a full recursive
			// call into the same output and session with purpose DISPLAYasITEMinITEM and no
			// response, so it gets no header row and a borderless body table.
			HtmlDisplayItem(field, DISPLAYasITEMinITEM, iDisplayPrintControl, iColumnControl, sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, sVar7, "", userHash, responseBodyArrayList);
		}
	//---
		else if (iType == 44)		// menu bar
		{
			// Menu bar, banner, trailer and sidebar elements follow the same replace-then-position
			// pattern on their own session lists.
			RemoveAllMenuBarsFromMenuBarArrayList(userHash);
			if (item == 1)
			{	SuppressDefaultMenuBar(userHash);
			}
			else if (item == 2)
			{	PositionDefaultMenuBarBelow(userHash);
			}
			else if (item == 3)
			{	PositionDefaultMenuBarAbove(userHash);
			}
			AddMenuBarToMenuBarArrayList(field, userHash);
		}
	//---
		else if (iType == 45)		// banner
		{
			RemoveAllBannersFromBannerArrayList(userHash);
			if (item == 1)
			{	SuppressDefaultBanner(userHash);
			}
			else if (item == 2)
			{	PositionDefaultBannerBelow(userHash);
			}
			else if (item == 3)
			{	PositionDefaultBannerAbove(userHash);
			}
			AddBannerToBannerArrayList(field, userHash);
		}
	//---
		else if (iType == 46)		// trailer
		{
			RemoveAllTrailersFromTrailerArrayList(userHash);
			if (item == 1)
			{	SuppressDefaultTrailer(userHash);
			}
			else if (item == 2)
			{	PositionDefaultTrailerBelow(userHash);
			}
			else if (item == 3)
			{	PositionDefaultTrailerAbove(userHash);
			}
			AddTrailerToTrailerArrayList(field, userHash);
		}
	//---
		else if (iType == CUSTOM_LEFT_SIDEBAR_AS_ELEMENT)
		{
			RemoveAllLeftSidebarsFromLeftSidebarArrayList(userHash);
			if (item == 1)
			{	SuppressDefaultLeftSidebar(userHash);
			}
			else if (item == 2)
			{	PositionDefaultLeftSidebarBelow(userHash);
			}
			else if (item == 3)
			{	PositionDefaultLeftSidebarAbove(userHash);
			}
			AddLeftSidebarToLeftSidebarArrayList(field, userHash);
		}
	//---
		else if (iType == CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT)
		{
			RemoveAllRightSidebarsFromRightSidebarArrayList(userHash);
			if (item == 1)
			{	SuppressDefaultRightSidebar(userHash);
			}
			else if (item == 2)
			{	PositionDefaultRightSidebarBelow(userHash);
			}
			else if (item == 3)
			{	PositionDefaultRightSidebarAbove(userHash);
			}
			AddRightSidebarToRightSidebarArrayList(field, userHash);
		}
	//---
		else if (iType == 47)		// html form field
		{
			// Queues a hidden field name and value for the next form submit element.
			leadFormFields.Add(field);
			leadFormValues.Add(field2);
		}
	//---
		else if (iType == 48)		// html form submit button
		{
			// Form submit (type 48): grade and feedback views show the label boxed; otherwise a
			// separate form posts to the feedback text with every queued pair as hidden fields and
			// a submit button labelled by the text. Either way the queue empties and the answer
			// element counts as done.
			if ((iPurpose == DISPLAYforGRADE) || (iPurpose == DISPLAYforFEEDBACKS) )
			{
			    BeginHtmlSizedTable(true, 1, 0, 0, 0, "", "dddddd", responseBodyArrayList);
			    BeginHtmlTableRow(responseBodyArrayList);
			    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			    AppendHtmlText("", SCREENTEXTCOLOR, userHash, field, true, responseBodyArrayList);
			    ConcludeHtmlTableCell(responseBodyArrayList);
			    ConcludeHtmlTableRow(responseBodyArrayList);
			    ConcludeHtmlTable(responseBodyArrayList, true);
			}
			else
			{
			    BeginHtmlForm("post", bCenteringDueToSidebar, field2, responseBodyArrayList);
			    for (int efpick = 0; efpick < leadFormFields.Count; efpick++)
			    {	string htmlFormFieldName = (string)leadFormFields[efpick];
				    string htmlFormFieldVal = (string)leadFormValues[efpick];
				    AppendHtmlField(null, INPUT_TYPE_HIDDEN, htmlFormFieldName, htmlFormFieldVal, 0, 0, false, responseBodyArrayList);
			    }
			    AppendHtmlSubmitButton(field, false, responseBodyArrayList);
			    ConcludeHtmlForm(true, responseBodyArrayList);
			}
			userAnswerElementSatisfied = true;
			leadFormFields.Clear();
			leadFormValues.Clear();
		}
	//---
		else if (iType == 49)		// external item result button
		{
			// External result (type 49) queues a field whose value returns to
			// ReturnFromExternalItem with item ID, purpose and sVar1 to sVar6, -1 standing for an
			// empty variable. Example: item 12, purpose 3, sVar1 5 and the rest empty give
			// ReturnFromExternalItem12.3.5.-1.-1.-1.-1.-1. The variables must be non-null.
			leadFormFields.Add(field);

			fVar = "http://" + sMyIPAddress + "/Default.aspx?ReturnFromExternalItem" + sItemID + "." + iPurpose + ".";

			if (sVar1.Length > 0)
			{	fVar += sVar1;
			}
			else
			{	fVar += "-1";
			}
			fVar += ".";
			
			if (sVar2.Length > 0)
			{	fVar += sVar2;
			}
			else
			{	fVar += "-1";
			}
			fVar += ".";
			
			if (sVar3.Length > 0)
			{	fVar += sVar3;
			}
			else
			{	fVar += "-1";
			}
			fVar += ".";
			
			if (sVar4.Length > 0)
			{	fVar += sVar4;
			}
			else
			{	fVar += "-1";
			}
			fVar += ".";

			if (sVar5.Length > 0)
			{	fVar += sVar5;
			}
			else
			{	fVar += "-1";
			}
			fVar += ".";

			if (sVar6.Length > 0)
			{	fVar += sVar6;
			}
			else
			{	fVar += "-1";
			}

			leadFormValues.Add(fVar);
		}
	//---
		else if (iType == 50)		// grade results button
		{
			// Fixed field names GradeReturn and FeedbackReturn carry the feedback text.
			leadFormFields.Add("GradeReturn");
			leadFormValues.Add(field2);
		}
	//---
		else if (iType == 51)		// feedback results button
		{
			leadFormFields.Add("FeedbackReturn");
			leadFormValues.Add(field2);
		}
	//---
		else if (iType == 52)		// logon name
		{
			// User-detail elements queue the element's field name with the user's value, critical
			// characters converted to hex codes.
			leadFormFields.Add(field);
			sDataRetrieveRecordUserName = GetSerfNameFromUserID(iUserID, userHash, responseBodyArrayList);
			leadFormValues.Add(ConvertCriticalCharsToHtmlHexCodes(sDataRetrieveRecordUserName));
		}
	//---
		else if (iType == 53)		// portfolio query
		{
			// Portfolio query (type 53) reverses the roles: text is the backpack key, feedback the
			// form field name; ~~file~~ values are expanded, then hex codes are decoded.
			leadFormFields.Add(field2);
			fVar = GetValueFromBackpack(iUserID, field, userHash, responseBodyArrayList);
			if (fVar.StartsWith("~~file~~"))
			{	fVar = GetSegmentsFromLongStringIntoString(fVar.Substring(8), false, userHash, responseBodyArrayList);
			}
			leadFormValues.Add(ConvertHtmlHexCodesToChars(fVar, false));
		}
	//---
		else if (iType == 54)		// logon first name
		{
			leadFormFields.Add(field);
			fVar = GetFirstNameFromUserID(iUserID, userHash, responseBodyArrayList);
			leadFormValues.Add(ConvertCriticalCharsToHtmlHexCodes(fVar));
		}
	//---
		else if (iType == 55)		// logon last name
		{
			leadFormFields.Add(field);
			fVar = GetLastNameFromUserID(iUserID, userHash, responseBodyArrayList);
			leadFormValues.Add(ConvertCriticalCharsToHtmlHexCodes(fVar));
		}
	//---
		else if (iType == 56)		// logon e-mail address
		{
			leadFormFields.Add(field);
			fVar = GetEmailFromUserID(iUserID, userHash, responseBodyArrayList);
			leadFormValues.Add(ConvertCriticalCharsToHtmlHexCodes(fVar));
		}
	//---
		else if (iType == ELEMENT_INPUT_FIELD)
		{
			// Input field: text names the input, position sets its size, numeric feedback its
			// maximum length, and wrongback is passed as the first argument.
			AppendHtmlField(field3, INPUT_TYPE_TEXT, field, "", item, Convert.ToInt32(field2), true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_SQL_COMMAND)
		{}
	//---
		else if (iType == ELEMENT_REGISTER_BUTTON)
		{
			// A hidden SerfRoster carries the position, then a submit button labelled by the text.
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "SerfRoster", item.ToString(), 0, 0, false, responseBodyArrayList);
			AppendHtmlSubmitButton(field, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_PASSWORD_FIELD)
		{
			// Password inputs are numbered per call; numeric text sets size and position maximum
			// length, with feedback passed first. The name, first name, last name and email fields
			// below use the same layout with fixed names.
			AppendHtmlField(field2, INPUT_TYPE_PASSWORD, "SerfPassword" + (passwordFieldCount++), "", Convert.ToInt32(field), item, true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_LOGON_NAME_FIELD)
		{
			AppendHtmlField(field2, INPUT_TYPE_TEXT, "SerfName", "", Convert.ToInt32(field), item, true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_FIRST_NAME_FIELD)
		{
			AppendHtmlField(field2, INPUT_TYPE_TEXT, "SerfFirstName", "", Convert.ToInt32(field), item, true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_LAST_NAME_FIELD)
		{
			AppendHtmlField(field2, INPUT_TYPE_TEXT, "SerfLastName", "", Convert.ToInt32(field), item, true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_EMAIL_FIELD)
		{
			AppendHtmlField(field2, INPUT_TYPE_TEXT, "SerfEmail", "", Convert.ToInt32(field), item, true, responseBodyArrayList);
		}
	//---
		else if ((iType == ELEMENT_DB_ACTION_BUTTON)&&(suppressDataLayerControl==false)
			|| (iType == ELEMENT_DB_UPDATE_SEQUENCER_BUTTON))
		{
			// && binds before ||, so the update-sequencer button is drawn even while
			// suppressDataLayerControl is set, the action button only when it is clear. Names are
			// DBbutton plus i, with count, step and set while sequencing: element 7 in the first
			// sequencer at step 2, set 1 is DBbutton7.1.2.1. Non-empty wrongback adds branch
			// variables via AppendBranchVariables.
			fVar = "DBbutton" + i;
			if (sequencingMode)
			{	fVar = fVar + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
			}
			if (field3.Length > 0)
			{	fVar = AppendBranchVariables(fVar, field3, sequencerCurrentSet, iDB, userHash, responseBodyArrayList);
			}
			AppendHtmlNamedButton("submit", fVar, field, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_DB_DISPLAY_FIELD)
		{
			// DB display field: reads column field from row sequencerCurrentSet of the table named
			// by wrongback part 1. A missing row while sequencing sets suppressDataLayerControl,
			// hiding this value and later guarded elements; read errors are logged and, for level
			// 3 or lower outside edit views, shown as an advisory.
			if (iDB != null)
			{
				suppressDataLayerControl = false;
				fVar = "";
				string sTableName = GetValueFromDoubleTildeComboValue(field3, 1);
				DataTable dt = iDB.Tables[sTableName];
				if (dt != null)
				{	if (dt.Rows.Count > sequencerCurrentSet)
					{	DataRow dta = dt.Rows[sequencerCurrentSet];
						if (dta != null)
						{	try
							{
								fVar = dta[field].ToString().TrimEnd(null);
								fVar = ConvertHtmlHexCodesToChars(fVar, false);
							}
							catch(System.Exception ex)
							{	fVar = "An error occured retrieving the record for parameter " + i + "; the error message is:<p>";
								AppendToSerfMonitorTable(fVar);
								AppendToSerfMonitorTable(ex.Message);
								if ( (iLevel <= 3) && (iPurpose != DISPLAYforSYLLABUS_EDIT) && (iPurpose != DISPLAYforITEM_EDIT) )
								{	AppendHtmlAuthorAdvisory(fVar + ex.Message, userHash, responseBodyArrayList);
								}
							}
						}
					}
					else if (sequencingMode)
					{	suppressDataLayerControl = true;
					}
				}				
		
				if (!suppressDataLayerControl)
				{
					// Wrongback parts 2 and 3 equal to 1 add a leading or trailing space;
					// RemoveLastCharFromLastStringInArray is applied after appending.
					string tfVar5 = GetValueFromDoubleTildeComboValue(field3, 2);
					string tfVar6 = GetValueFromDoubleTildeComboValue(field3, 3);
					if (tfVar5.Equals("1"))
					{	fVar = " " + fVar;
					}
					if (tfVar6.Equals("1"))
					{	fVar = fVar + " ";
					}
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, fVar, false, responseBodyArrayList);
					RemoveLastCharFromLastStringInArray(responseBodyArrayList);
				}
			}
		}
	//---
		else if (iType == ELEMENT_DB_DISPLAY_FIELD_AS_URL)
		{
			if (iDB != null)
			{
				suppressDataLayerControl = false;
				fVar = "";
				DataTable dt = iDB.Tables[field3];		// field3 is just the table name
				if (dt != null)
				{	if (dt.Rows.Count > sequencerCurrentSet)
					{	DataRow dta = dt.Rows[sequencerCurrentSet];
						if (dta != null)
						{	fVar = dta[field].ToString().TrimEnd(null);
							fVar = ConvertHtmlHexCodesToChars(fVar, false);
						}
					}
					else if (sequencingMode)
					{	suppressDataLayerControl = true;
					}
				}				

				string sLinkTag = "<a href=\"";
				if (field2.Length > 0)
				{	if (!fVar.ToLower().StartsWith(field2.ToLower()))
					{	sLinkTag = sLinkTag + field2;
					}
					else if (!fVar.ToLower().StartsWith("http://"))
					{	sLinkTag = sLinkTag + "http://";
					}
				}
				sLinkTag = sLinkTag + fVar + "\">" + fVar + "</a>";
				if (!suppressDataLayerControl)
				{	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sLinkTag, false, responseBodyArrayList);
					RemoveLastCharFromLastStringInArray(responseBodyArrayList);
				}
			}
		}
	//---
		else if (iType == ELEMENT_DB_EDIT_FIELD)
		{
			// DB edit field draws even without retrieved data, as an empty control named DB plus i
			// with the sequencer suffix, unless sequencing has run past the rows. Feedback 1 gives
			// an input whose maximum is the string column's MaxLength, falling back to the
			// position when MaxLength is -1; other feedback is the text area's row count, the
			// position its width.
			suppressDataLayerControl = false;
			fVar = "";
			DataTable dt = null;
			if (iDB != null)
			{
				dt = iDB.Tables[field3];
				if (dt != null)
				{	if (dt.Rows.Count > sequencerCurrentSet)
					{	DataRow dta = dt.Rows[sequencerCurrentSet];
						if (dta != null) 
						{	fVar = dta[field].ToString().TrimEnd(null);
							fVar = ConvertHtmlHexCodesToChars(fVar, false);
						}
					}
					else if (sequencingMode)
					{	suppressDataLayerControl = true;
					}
				}
			}

			string sFieldName = "DB" + i;
			if (sequencingMode)
			{	sFieldName = sFieldName + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
			}
			if (!suppressDataLayerControl)
			{
				if (field2.Equals("1"))
				{	int numChars = item;
					if ( (dt != null) &&
						(dt.Columns[field] != null) &&
						(dt.Columns[field].DataType == System.Type.GetType("System.String")) )
					{	numChars = dt.Columns[field].MaxLength;
						if (numChars < 0)
						{	numChars = item;
						}
					}	
					AppendHtmlField("", INPUT_TYPE_TEXT, sFieldName, fVar, item, numChars, true, responseBodyArrayList);		
				}
				else
				{	AppendHtmlTextArea(sFieldName, Convert.ToInt32(field2), item, fVar, true, false, userHash, responseBodyArrayList);		
				}
			}
		}
	//---
		else if (iType == ELEMENT_DB_QUEUE_SQL)
		{}
	//---
		else if (iType == ELEMENT_DB_RETRIEVE_RECORD)
		{
			// Retrieve record: SQL is the hex-decoded text. Session BranchVariables holds
			// alternating names and values read from part 1 up, stopping at the first empty value;
			// each value is quote-doubled and replaces ~name~ and ~this.name~, or ~name~ without
			// this. when the name itself starts with this.
			fVar = ConvertHtmlHexCodesToChars(field, false);
			bool bTFVarRetrieveSatisfied = false;
			// A missing BranchVariables entry is treated as empty, so only user tokens are
			// substituted.
			string bvs = (string)userHash["BranchVariables"];
			if (bvs == null)
			{	bvs = "";
			}
			if (bvs.Length == 0)
			{	bTFVarRetrieveSatisfied = true;
			}
			int k = 1;
			while (!bTFVarRetrieveSatisfied)
			{
				string sVariableName = GetValueFromDoubleTildeComboValue(bvs, k);
				k++;
				string sVariableValue = GetValueFromDoubleTildeComboValue(bvs, k);
				k++;
				if (sVariableValue.Length == 0)
				{	bTFVarRetrieveSatisfied = true;
				}
				else
				{	sVariableValue = EscapeSqlLiteral(sVariableValue);
					// Example: the pair Color, red turns both ~Color~ and ~this.Color~ into red.
					string sPattern = "~" + sVariableName + "~";
					fVar = ReplaceSubstringInString(fVar, sPattern, sVariableValue, userHash, responseBodyArrayList);

					if (!sVariableName.StartsWith("this."))
					{	sPattern = "~" + "this." + sVariableName + "~";
						fVar = ReplaceSubstringInString(fVar, sPattern, sVariableValue, userHash, responseBodyArrayList);
					}
					else
					{	sPattern = "~" + sVariableName.Substring(5) + "~";
						fVar = ReplaceSubstringInString(fVar, sPattern, sVariableValue, userHash, responseBodyArrayList);
					}
				}
			}
			// User tokens are replaced as plain substrings without tildes, after the branch
			// variables; SerfUserID is the numeric ID, the others are quote-doubled record values.
			fVar = ReplaceSubstringInString(fVar, "SerfUserID", iUserID.ToString(), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfFirstName", EscapeSqlLiteral(sDataRetrieveRecordUserFirstName), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfLastName", EscapeSqlLiteral(sDataRetrieveRecordUserLastName), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfEmail", EscapeSqlLiteral(sDataRetrieveRecordUserEmail), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfUserName", EscapeSqlLiteral(sDataRetrieveRecordUserName), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfPassword", EscapeSqlLiteral(sDataRetrieveRecordPassword), userHash, responseBodyArrayList);
			
			// The position selects the connection string; the DataSet is created on first use so
			// several retrievals collect tables in the same iDB.
			string tfVar8 = GetDataSourceConnectionString(item, userHash, responseBodyArrayList);
			
			SqlDataAdapter sda = new SqlDataAdapter(fVar, tfVar8);
			if (iDB == null)
			{	iDB = new DataSet();
			}
			try
			{
				// Fill adds rows to the table named by the hex-decoded feedback text. On failure
				// the command is logged with the escaped password replaced by asterisks, and
				// authors at level 3 or lower outside edit views see the message.
				sda.Fill(iDB, ConvertHtmlHexCodesToChars(field2, false));
			}
			catch (System.Exception ex)
			{
				string sLoggedCommand = fVar;
				if (sDataRetrieveRecordPassword.Length > 0)
				{	sLoggedCommand = sLoggedCommand.Replace(EscapeSqlLiteral(sDataRetrieveRecordPassword), "*****");
				}
				leaderString = "An error occured retrieving the record for parameter " + i + "; the SQL command is:<p>" + sLoggedCommand + "<p>The error message is:<p>";
				AppendToSerfMonitorTable(leaderString);
				AppendToSerfMonitorTable(ex.Message);
				if ((iLevel <= 3) && (iPurpose != DISPLAYforSYLLABUS_EDIT) && (iPurpose != DISPLAYforITEM_EDIT) )
				{	AppendHtmlAuthorAdvisory(leaderString + ex.Message, userHash, responseBodyArrayList);
				}
			}
		}
	//---
		else if (iType == ELEMENT_DB_DISPLAY_MENU)
		{
			if (iDB != null)
			{
				// Menu: named DB plus i with the sequencer suffix; wrongback parts are select
				// column, filter, multi-select flag 1 and option text template.
				string sMenuName = "DB" + i;
				if (sequencingMode)
				{	sMenuName = sMenuName + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
				}
				string sSelectedValue = "";
				string sSelectColumn = GetValueFromDoubleTildeComboValue(field3, 1);
				string sFilter = GetValueFromDoubleTildeComboValue(field3, 2);
				string tfVar9 = GetValueFromDoubleTildeComboValue(field3, 3);
				
				// The selected value comes from the select column of the table named by feedback:
				// its first row, or the first row matching the filter. A missing table is reported
				// to authors only when the session holds branch variables.
				DataTable dtr = iDB.Tables[field2];
				if ((dtr == null) && (userHash["BranchVariables"] != null) && (iLevel <= 3) )
				{	leaderString = "The data table named " + field2 + " is null; did the author forget to retrieve it?";
					AppendHtmlAuthorAdvisory(leaderString, userHash, responseBodyArrayList);
				}
				
				DataRow[] ars = null;
				
				if ( (dtr != null) && (dtr.Rows.Count > 0) && (dtr.Columns.Contains(sSelectColumn)) )
				{	sSelectedValue = dtr.Rows[0][sSelectColumn].ToString();

					if (sFilter.Length > 0)
					{
						try
						{
							sFilter = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, sFilter, iDB, sequencerCurrentSet, null, -1, userHash, responseBodyArrayList);
						
							sFilter = ReplaceSubstringInString(sFilter, "SerfUserID", iUserID.ToString(), userHash, responseBodyArrayList);
							sFilter = ReplaceSubstringInString(sFilter, "SerfFirstName", sDataRetrieveRecordUserFirstName, userHash, responseBodyArrayList);
							sFilter = ReplaceSubstringInString(sFilter, "SerfLastName", sDataRetrieveRecordUserLastName, userHash, responseBodyArrayList);
							sFilter = ReplaceSubstringInString(sFilter, "SerfEmail", sDataRetrieveRecordUserEmail, userHash, responseBodyArrayList);
							sFilter = ReplaceSubstringInString(sFilter, "SerfUserName", sDataRetrieveRecordUserName, userHash, responseBodyArrayList);
							sFilter = ReplaceSubstringInString(sFilter, "SerfPassword", sDataRetrieveRecordPassword, userHash, responseBodyArrayList);
							
							// Filter tokens are replaced without quote doubling and run through
							// DataTable.Select. When no row matches, ars[0] throws, the error is
							// logged, and the first-row value stays selected.
							ars = dtr.Select(sFilter);
							sSelectedValue = ars[0][sSelectColumn].ToString();
						}
						catch(System.Exception ex)
						{	string sLoggedFilter = sFilter;
							if (sDataRetrieveRecordPassword.Length > 0)
							{	sLoggedFilter = sLoggedFilter.Replace(sDataRetrieveRecordPassword, "*****");
							}
							leaderString = "An error occured retrieving the filtered record for parameter " + i + "; the filter is:<p>" + sLoggedFilter + "<p>The error message is:<p>";
							AppendToSerfMonitorTable(leaderString);
							AppendToSerfMonitorTable(ex.Message);
							if ( (iLevel <= 3) && (iPurpose != DISPLAYforSYLLABUS_EDIT) && (iPurpose != DISPLAYforITEM_EDIT) )
							{	AppendHtmlAuthorAdvisory(leaderString + ex.Message, userHash, responseBodyArrayList);
							}
						}
					}
				}
				
				// Options come from the table named by the text: column 0 is the value, column 1
				// the label unless part 4 gives a template resolved per row with the row counter.
				dtr = iDB.Tables[field];
				
				if (dtr != null)
				{
					int maxCount = item;
					bool doForVetovible = false;

					// Position is the visible size; 0 switches to a checkbox list, one box per
					// row, instead of a dropdown.
					if (maxCount == 0)
					{	maxCount = dtr.Rows.Count;
						doForVetovible = true;
					}

					if (!tfVar9.Equals("1"))
					{											//-- simple menu
						if (!doForVetovible)
						{	BeginHtmlDropdownMenu(sMenuName, maxCount, responseBodyArrayList);
							// Dropdowns begin with a blank option valued -1.
							AppendHtmlDropdownMenu("-1", " ", false, responseBodyArrayList);	// so no default is implied
						}
						
						if (dtr.Rows.Count > 0)
						{	int counter = -1;							
							foreach (DataRow dta in dtr.Rows)
							{	counter++;
								string sOptionValue = dta[0].ToString().TrimEnd(null);
								sOptionValue = ConvertHtmlHexCodesToChars(sOptionValue, false);

								string sOptionText = GetValueFromDoubleTildeComboValue(field3, 4);
								if (sOptionText.Length == 0)
								{	sOptionText = dta[1].ToString().TrimEnd(null);
								}
								else
								{	sOptionText = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, sOptionText, iDB, sequencerCurrentSet, field, counter, userHash, responseBodyArrayList);									
									sOptionText = ConvertHtmlHexCodesToChars(sOptionText.TrimEnd(null), false);
								}	
								// A single menu selects options equal to the selected value; the
								// multi-select menu selects options matching any filtered row, so
								// without a filter none is selected.
								bool menuSelected = false;
								if (sOptionValue.Equals(sSelectedValue))
								{	menuSelected = true;
								}
								if (doForVetovible)
								{	AppendHtmlCheckbox(sMenuName, sOptionValue, menuSelected, sOptionText, true, responseBodyArrayList);
								}
								else
								{	AppendHtmlDropdownMenu(sOptionValue, sOptionText, menuSelected, responseBodyArrayList);
								}
							}
						}

						if (!doForVetovible)
						{	ConcludeHtmlDropdownMenu(responseBodyArrayList);
						}
					}
					else
					{											//-- multiselector menu
						if (!doForVetovible)
						{	BeginHtmlMultipleDropdownMenu(sMenuName, maxCount, responseBodyArrayList);
							AppendHtmlDropdownMenu("-1", " ", false, responseBodyArrayList);	// so no default is implied
						}
						if (dtr.Rows.Count > 0)
						{	int counter = -1;
							foreach (DataRow dta in dtr.Rows)
							{	counter++;
								string sOptionValue = dta[0].ToString().TrimEnd(null);
								sOptionValue = ConvertHtmlHexCodesToChars(sOptionValue, false);
								string sOptionText = GetValueFromDoubleTildeComboValue(field3, 4);

								if (sOptionText.Length == 0)
								{	sOptionText = dta[1].ToString().TrimEnd(null);
								}
								else
								{	sOptionText = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, sOptionText, iDB, sequencerCurrentSet, field, counter, userHash, responseBodyArrayList);									
									sOptionText = ConvertHtmlHexCodesToChars(sOptionText.TrimEnd(null), false);
								}
								
								bool menuSelected = false;
								if (ars != null)
								{	for (int k = 0; k < ars.Length; k++)
									{	if (sOptionValue.Equals(ars[k][sSelectColumn].ToString()))
										{	menuSelected = true;
										}
									}
								}
								if (doForVetovible)
								{	AppendHtmlCheckbox(sMenuName, sOptionValue, menuSelected, sOptionText, true, responseBodyArrayList);
								}
								else
								{	AppendHtmlDropdownMenu(sOptionValue, sOptionText, menuSelected, responseBodyArrayList);
								}
							}
						}
						ConcludeHtmlDropdownMenu(responseBodyArrayList);
					}
        		}
			}
		}
	//---
		else if (iType == ELEMENT_DB_ENTRY_FIELD)
		{
			// Entry field: wrongback part 1 names the table used for sizing, part 2 a table.column
			// default read from that table's first row, split at the first dot; Users.Email reads
			// column Email of table Users. Nothing is drawn before some table is retrieved.
			string sTableName = GetValueFromDoubleTildeComboValue(field3, 1);
			string sDefaultSource = GetValueFromDoubleTildeComboValue(field3, 2);
			string field5 = "";

			if (iDB != null)
			{
				int tempI = sDefaultSource.IndexOf(".");
				if (tempI != -1)
				{
					string tempTable = sDefaultSource.Substring(0, tempI);
					string tempField = sDefaultSource.Substring(tempI + 1);
					if (iDB.Tables.Contains(tempTable))
					{
						DataTable temptdb = iDB.Tables[tempTable];
						if (temptdb.Rows.Count > 0)
						{	DataRow temptdr = temptdb.Rows[0];
							if (temptdb.Columns.Contains(tempField) && temptdr[tempField] != null)
							{	field5 = temptdr[tempField].ToString();
								field5 = ConvertHtmlHexCodesToChars(field5, false);
							}
						}
					}
				}
			}
			
			if (iDB != null)
			{	DataTable tdb = iDB.Tables[sTableName];
			
				string sFieldName = "DB" + i;
				if (sequencingMode)
				{	sFieldName = sFieldName + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
				}					
				// Feedback 1 gives a single-line input sized like the edit field; other values
				// give a text area with that many rows.
				if (field2.Equals("1"))
				{	int numChars = item;
					if ( (tdb != null) &&
						(tdb.Columns[field] != null) &&
						(tdb.Columns[field].DataType == System.Type.GetType("System.String")) )
					{	numChars = tdb.Columns[field].MaxLength;
						if (numChars < 0)
						{	numChars = item;
						}
					}
					AppendHtmlField("", INPUT_TYPE_TEXT, sFieldName, field5, item, numChars, true, responseBodyArrayList);		
				}
				else
				{	AppendHtmlTextArea(sFieldName, Convert.ToInt32(field2), item, field5, true, false, userHash, responseBodyArrayList);		
				}
			}
		}
	//---
		else if (iType == ELEMENT_DB_BEGIN_SEQUENCER)
		{
			// Begin sequencer: the repetition count is the position, or the row count of the table
			// named by feedback when it exists. With a count of 0 nothing changes and the
			// following elements run once.
			blownControllingRepetitionCount = item;
			if ((field2.Length > 0) && (iDB != null))
			{	DataTable tdb = iDB.Tables[field2];
				if (tdb != null)
				{	blownControllingRepetitionCount = tdb.Rows.Count;
				}
			}

			if (blownControllingRepetitionCount > 0)
			{	blownControllingParameter = i;
				blownControllingParameterCount++;
				sequencerCurrentStep = 1;
				sequencerCurrentSet = 0;
				// A starting row posted by a next, previous or update button is read from the
				// session under DB_NEXT_RECORD with item ID and button type, checked in that
				// order, and removed so it applies once.
				string cin = "DB_NEXT_RECORD." + sItemID + "." + ELEMENT_DB_NEXT_SEQUENCER_BUTTON;
				if (userHash.ContainsKey(cin))
				{	sequencerCurrentSet = (int) userHash[cin];
					userHash.Remove(cin);
				}
				else
				{	cin = "DB_NEXT_RECORD." + sItemID + "." + ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON;
					if (userHash.ContainsKey(cin))
					{	sequencerCurrentSet = (int) userHash[cin];
						userHash.Remove(cin);
					}
					else
					{	cin = "DB_NEXT_RECORD." + sItemID + "." + ELEMENT_DB_UPDATE_SEQUENCER_BUTTON;
						if (userHash.ContainsKey(cin))
						{	sequencerCurrentSet = (int) userHash[cin];
							userHash.Remove(cin);
						}
					}
				}
							
				// A negative start becomes 0. A hidden DB_SEQUENCER_ORIGIN field keyed by count,
				// step, item ID and type carries the start row with the form.
				if (sequencerCurrentSet < 0)
				{	sequencerCurrentSet = 0;
				}
				sequencingMode = true;
				cin = "DB_SEQUENCER_ORIGIN." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sItemID + "." + iType;
				AppendHtmlField(null, INPUT_TYPE_HIDDEN, cin, sequencerCurrentSet.ToString(), 0, 0, false, responseBodyArrayList);
			}
		}
	//---
		else if (iType == ELEMENT_DB_END_SEQUENCER)
		{
			// End sequencer: advances step and row; while the step stays within the count, i
			// returns to the begin element and the loop increment resumes just after it. Example:
			// count 3 from row 0 runs the body for rows 0, 1 and 2, then stops with the row reset
			// to 0 and suppression cleared.
			sequencerCurrentStep++;
			sequencerCurrentSet++;
			if (sequencerCurrentStep <= blownControllingRepetitionCount)
			{	i = blownControllingParameter;
			}
			else
			{	sequencingMode = false;
				suppressDataLayerControl = false;
				sequencerCurrentSet = 0;
			}
		}
	//---
		else if (iType == ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
		{
			// Next button: its boolean argument starts true when feedback names a table and
			// becomes false only if iDB holds a row at the current index; without feedback it is
			// false.
			string sButtonName = "DBbutton" + i;
			if (sequencingMode)
			{	sButtonName = sButtonName + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
			}

			bool bTFVarNExtSeqSatify = false;

			if (field2.Length > 0)
			{	bTFVarNExtSeqSatify = true;

				if (iDB != null)
				{	leaderString = "";
					DataTable tdb = iDB.Tables[field2];
					if ((tdb != null) && (tdb.Rows.Count > sequencerCurrentSet))
					{	DataRow tdr = tdb.Rows[sequencerCurrentSet];
						if (tdr != null)
						{	bTFVarNExtSeqSatify = false;
						}							
					}
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
				}
			}
			AppendHtmlNamedButton("submit", sButtonName, field, bTFVarNExtSeqSatify, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
		{
			// Previous button: its boolean argument is true when feedback is non-empty and the row
			// index is 0 or less.
			fVar = "DBbutton" + i;
			if (sequencingMode)
			{	fVar = fVar + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
			}
			bool btfVarPreviousSequence = false;
			if ((field2.Length > 0)&&(sequencerCurrentSet <= 0))
			{	btfVarPreviousSequence = true;
			}
			AppendHtmlNamedButton("submit", fVar, field, btfVarPreviousSequence, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_LOGOUT_FORM_BUTTON)
		{
			// A hidden Switch carries the position; the logon button below also carries the
			// feedback text as Redirect.
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Switch", item.ToString(), 0, 0, false, responseBodyArrayList);
			AppendHtmlSubmitButton(field, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_LOGON_FORM_BUTTON)
		{
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Switch", item.ToString(), 0, 0, false, responseBodyArrayList);
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Redirect", field2, 0, 0, false, responseBodyArrayList);
			AppendHtmlSubmitButton(field, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_LOGON_FORM_USER_NAME_FIELD)
		{
			// Logon name and password inputs: numeric text is the size, empty meaning 0, and
			// Convert.ToInt16 limits it to -32768..32767; maximum length is 16.
			if (field.Length == 0)
			{	field = "0";
			}
			AppendHtmlField("", INPUT_TYPE_TEXT, "Name", "", Convert.ToInt16(field), 16, true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_LOGON_FORM_PASSWORD_FIELD)
		{
			if (field.Length == 0)
			{	field = "0";
			}
			AppendHtmlField("", INPUT_TYPE_PASSWORD, "Password", "", Convert.ToInt16(field), 16, true, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT)
		{
			// Each ticket office redirect element carries its text in a fixed hidden field name.
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "MissingRedirect", field, 0, 0, false, responseBodyArrayList);
		}
		else if (iType == ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT)
		{
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "EmailTakenRedirect", field, 0, 0, false, responseBodyArrayList);
		}
		else if (iType == ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT)
		{
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "UsernameTakenRedirect", field, 0, 0, false, responseBodyArrayList);
		}
		else if (iType == ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT)
		{
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "PasswordRedirect", field, 0, 0, false, responseBodyArrayList);
		}
		else if (iType == ELEMENT_TICKET_OFFICE_EMAIL_REDIRECT)
		{
			AppendHtmlField(null, INPUT_TYPE_HIDDEN, "EmailRedirect", field, 0, 0, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_DB_DATE_DISPLAY_FIELD)
		{
			// Date display keeps only the text before the first space of the value, so a date-time
			// value loses its time part.
			if (iDB != null)
			{
				fVar = "";
				DataTable tdb = iDB.Tables[field3];
				if ((tdb != null) && (tdb.Rows.Count > sequencerCurrentSet))
				{	DataRow tdr = tdb.Rows[sequencerCurrentSet];	
					if (tdr != null)
					{	
						fVar = tdr[field].ToString().TrimEnd(null);	
						fVar = ConvertHtmlHexCodesToChars(fVar, false);
					}
				}
				
				int spacePos = fVar.IndexOf(" ");
				if (spacePos != -1)
				{	fVar = fVar.Substring(0, spacePos);
				}						
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, fVar, false, responseBodyArrayList);
				RemoveLastCharFromLastStringInArray(responseBodyArrayList);
			}
		}
	//---
		else if (iType == ELEMENT_DB_DATE_EDIT_FIELD)
		{
			// Date edit and date entry render through
			// DisplayMonthDateYearFormControlForSmallDateTime, with the row value or, for entry, a
			// table.column default from feedback, both only once iDB exists.
			if (iDB != null)
			{
				fVar = "";
				DataTable tdb = iDB.Tables[field3];
				if ((tdb != null) && (tdb.Rows.Count > sequencerCurrentSet))
				{	DataRow tdr = tdb.Rows[sequencerCurrentSet];
					if (tdr != null)
					{	fVar = tdr[field].ToString().TrimEnd(null);	
						fVar = ConvertHtmlHexCodesToChars(fVar, false);
					}
				}

				string sFieldName = "DB" + i;
				if (sequencingMode)
				{	sFieldName = sFieldName + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
				}
				DisplayMonthDateYearFormControlForSmallDateTime(fVar, sFieldName, userHash, responseBodyArrayList);
			}
		}
	//---
		else if (iType == ELEMENT_DB_DATE_ENTRY_FIELD)
		{
			string sDefaultDate = "";
			if (iDB != null)
			{
				int tempI = field2.IndexOf(".");
				if (tempI != -1)
				{
					string tempTable = field2.Substring(0, tempI);
					string tempField = field2.Substring(tempI + 1);
					if (iDB.Tables.Contains(tempTable))
					{
						DataTable temptdb = iDB.Tables[tempTable];
						if (temptdb.Rows.Count > 0)
						{	DataRow temptdr = temptdb.Rows[0];
							if (temptdb.Columns.Contains(tempField) && temptdr[tempField] != null)
							{	sDefaultDate = temptdr[tempField].ToString();
							}
						}
					}
				}
			}
			
			if (iDB != null)
			{	string sFieldName = "DB" + i;
				if (sequencingMode)
				{	sFieldName = sFieldName + "." + blownControllingParameterCount + "." + sequencerCurrentStep + "." + sequencerCurrentSet;
				}
				
				DisplayMonthDateYearFormControlForSmallDateTime(sDefaultDate, sFieldName, userHash, responseBodyArrayList);
			}	
		}
	//---
		else if (iType == ELEMENT_SEARCH_PHRASE)
		{
			// Search phrase named Search plus i: text 1 gives an input of size and length
			// position, other numeric text a text area with that many rows.
			fVar = "Search" + i;
			if (field.Equals("1"))
			{	int numChars = item;
				AppendHtmlField("", INPUT_TYPE_TEXT, fVar, "", item, numChars, true, responseBodyArrayList);		
			}
			else
			{	AppendHtmlTextArea(fVar, Convert.ToInt32(field), item, "", true, false, userHash, responseBodyArrayList);		
			}
		}
	//---
		else if (iType == ELEMENT_SEARCH_AND)
		{
			// AND and NOT inputs: numeric text is the size, position the maximum length.
			fVar = "Search" + i;
			AppendHtmlField("", INPUT_TYPE_TEXT, fVar, "", Convert.ToInt16(field), item, true, responseBodyArrayList);		
		}
	//---
		else if (iType == ELEMENT_SEARCH_NOT)
		{
			fVar = "Search" + i;
			AppendHtmlField("", INPUT_TYPE_TEXT, fVar, "", Convert.ToInt16(field), item, true, responseBodyArrayList);		
		}
	//---
		else if (iType == ELEMENT_SEARCH_IN_CHECKBOX)
		{
			fVar = "Search" + i;
			AppendHtmlCheckbox(fVar, "1", false, field2, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_SEARCH_BUTTON)
		{
			fVar = "Search" + i;
			AppendHtmlNamedButton("submit", fVar, field, false, responseBodyArrayList);
		}
	//---
		else if (iType == ELEMENT_RETRIEVE_SEARCH_RESULTS)
		{
			// Copies session search results into iDB, replacing earlier tables; because it is a
			// copy, clearing iDB after the walk leaves the session's results intact.
			iSearchQuery = (DataSet) userHash["SerfSearchResults"];
			if (iSearchQuery != null)
			{
				iDB = iSearchQuery.Copy();
			}
		}
	//---
		else if ((iType == ELEMENT_TRANSPARENT_SPACER) && (!suppressDataLayerControl))
		{
			// Spacer with width from the text and height from the position.
			AppendHtmlTransparentSpacerWidthHeight(field, item.ToString(), userHash, responseBodyArrayList);
		}
	//---
		else if ((iType == ELEMENT_DB_BRANCH_ON_CONDITION) && (sBranchDestination.Length == 0) && (!suppressDataLayerControl))
		{
			// Branch on condition: text is wrapped in tildes, Status becoming ~Status~, resolved
			// with the current row index and user tokens, then compared case-insensitively with
			// wrongback part 1. Position 1 fires on equal, 2 on different, others never; firing
			// with non-empty feedback stores the destination and wrongback part 2 as branch
			// variables.
			fVar = field;
			if (!fVar.StartsWith("~"))
			{	fVar = "~" + fVar;
			}
			if (!fVar.EndsWith("~"))
			{	fVar = fVar + "~";
			}
			fVar = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, fVar, iDB, sequencerCurrentSet, null, -1, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfUserID", iUserID.ToString(), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfFirstName", sDataRetrieveRecordUserFirstName, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfLastName", sDataRetrieveRecordUserLastName, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfEmail", sDataRetrieveRecordUserEmail, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfUserName", sDataRetrieveRecordUserName, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfPassword", sDataRetrieveRecordPassword, userHash, responseBodyArrayList);

			string sCompareValue = GetValueFromDoubleTildeComboValue(field3, 1);

			bool doBlockBranchOnCondition = false;
			if (item == 1)
			{	if (fVar.ToLower().Equals(sCompareValue.ToLower()))
				{	doBlockBranchOnCondition = true;
				}
			}
			else if (item == 2)
			{	if (!fVar.ToLower().Equals(sCompareValue.ToLower()))
				{	doBlockBranchOnCondition = true;
				}
			}

			if ((doBlockBranchOnCondition) && (field2.Length > 0))
			{	sBranchDestination = field2;
				sBranchVariables = GetValueFromDoubleTildeComboValue(field3, 2);
			}
		}
	//---
		else if (iType == ELEMENT_DB_BEGIN_DO_ON_CONDITION)
		{
			// Begin-do-on-condition resolves like a branch but always with row index 0, then
			// pushes 1 when the test holds, or 2 and sets bBranch when it fails; positions other
			// than 1 and 2 always fail.
			fVar = field;
			if (!fVar.StartsWith("~"))
			{	fVar = "~" + fVar;
			}
			if (!fVar.EndsWith("~"))
			{	fVar = fVar + "~";
			}
			fVar = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, fVar, iDB, 0, null, -1, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfUserID", iUserID.ToString(), userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfFirstName", sDataRetrieveRecordUserFirstName, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfLastName", sDataRetrieveRecordUserLastName, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfEmail", sDataRetrieveRecordUserEmail, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfUserName", sDataRetrieveRecordUserName, userHash, responseBodyArrayList);
			fVar = ReplaceSubstringInString(fVar, "SerfPassword", sDataRetrieveRecordPassword, userHash, responseBodyArrayList);

			string sCompareValue = GetValueFromDoubleTildeComboValue(field3, 1);

			bool doBlockBranch = false;
			if (item == 1)
			{	if (fVar.ToLower().Equals(sCompareValue.ToLower()))
				{	doBlockBranch = true;
				}
			}
			else if (item == 2)
			{	if (!fVar.ToLower().Equals(sCompareValue.ToLower()))
				{	doBlockBranch = true;
				}
			}

			if (doBlockBranch)
			{	iBranchOnConditionArrayList.Add(1);
			}
			else
			{	iBranchOnConditionArrayList.Add(2);
				bBranch = true;
			}
		}
	//---
		else if (iType == ELEMENT_DB_END_DO_ON_CONDITION)
		{
			// Pops the innermost entry; an empty stack ends skipping, otherwise skipping is
			// switched on if any remaining entry is a failure. An end with nothing to pop just
			// clears the flag.
			if (iBranchOnConditionArrayList.Count > 0)
			{	iBranchOnConditionArrayList.RemoveAt(iBranchOnConditionArrayList.Count - 1);
			}
			if (iBranchOnConditionArrayList.Count == 0)
			{	bBranch = false;
			}
			else
			{	for (int h = 0; h < iBranchOnConditionArrayList.Count; h++)
				{	if ((int)iBranchOnConditionArrayList[h] == 2)
					{	bBranch = true;
					}
				}
			}
		}
	//---
		else if (iType == ELEMENT_BEGIN_IF_BLOCK)
		{
			// Begin if: a name bound by an assign element compares its stored value directly;
			// otherwise it resolves like a branch with the current row index.
			fVar = field;
			bool foundVariable = false;

			if (boundVariables.ContainsKey(fVar))
			{	fVar = (string) boundVariables[fVar];
				foundVariable = true;
			}

			if (!foundVariable)
			{
				if (!fVar.StartsWith("~"))
				{	fVar = "~" + fVar;
				}
				if (!fVar.EndsWith("~"))
				{	fVar = fVar + "~";
				}
				fVar = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, fVar, iDB, sequencerCurrentSet, null, -1, userHash, responseBodyArrayList);
				fVar = ReplaceSubstringInString(fVar, "SerfUserID", iUserID.ToString(), userHash, responseBodyArrayList);
				fVar = ReplaceSubstringInString(fVar, "SerfFirstName", sDataRetrieveRecordUserFirstName, userHash, responseBodyArrayList);
				fVar = ReplaceSubstringInString(fVar, "SerfLastName", sDataRetrieveRecordUserLastName, userHash, responseBodyArrayList);
				fVar = ReplaceSubstringInString(fVar, "SerfEmail", sDataRetrieveRecordUserEmail, userHash, responseBodyArrayList);
				fVar = ReplaceSubstringInString(fVar, "SerfUserName", sDataRetrieveRecordUserName, userHash, responseBodyArrayList);
				fVar = ReplaceSubstringInString(fVar, "SerfPassword", sDataRetrieveRecordPassword, userHash, responseBodyArrayList);
			}

			string sCompareValue = GetValueFromDoubleTildeComboValue(field3, 1);

			bool doBeginIfBlock = false;
			if (item == 1)
			{	if (fVar.ToLower().Equals(sCompareValue.ToLower()))
				{	doBeginIfBlock = true;
				}
			}
			else if (item == 2)
			{	if (!fVar.ToLower().Equals(sCompareValue.ToLower()))
				{	doBeginIfBlock = true;
				}
			}

			if (doBeginIfBlock)
			{	iIfBlockConditionArrayList.Add(1);
			}
			else
			{	iIfBlockConditionArrayList.Add(2);
				bIf = true;
			}
		}
	//---
		else if (iType == ELEMENT_END_IF_BLOCK)
		{
			// Same pop rule as the do-on-condition end, applied to the if stack.
			if (iIfBlockConditionArrayList.Count > 0)
			{	iIfBlockConditionArrayList.RemoveAt(iIfBlockConditionArrayList.Count - 1);
			}
			if (iIfBlockConditionArrayList.Count == 0)
			{	bIf = false;
			}
			else
			{	for (int h = 0; h < iIfBlockConditionArrayList.Count; h++)
				{	if ((int)iIfBlockConditionArrayList[h] == 2)
					{	bIf = true;
					}
				}
			}
		}
	//---
		else if (iType == ELEMENT_VARIABLE_ASSIGN_VALUE)
		{
			// Assign: feedback has tilde variables and user tokens resolved now; an existing
			// binding of the same name is replaced.
			fVar = field;
			string sAssignedValue = field2;
			sAssignedValue = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose, sAssignedValue, iDB, sequencerCurrentSet, null, -1, userHash, responseBodyArrayList);
			sAssignedValue = ReplaceSubstringInString(sAssignedValue, "SerfUserID", iUserID.ToString(), userHash, responseBodyArrayList);
			sAssignedValue = ReplaceSubstringInString(sAssignedValue, "SerfFirstName", sDataRetrieveRecordUserFirstName, userHash, responseBodyArrayList);
			sAssignedValue = ReplaceSubstringInString(sAssignedValue, "SerfLastName", sDataRetrieveRecordUserLastName, userHash, responseBodyArrayList);
			sAssignedValue = ReplaceSubstringInString(sAssignedValue, "SerfEmail", sDataRetrieveRecordUserEmail, userHash, responseBodyArrayList);
			sAssignedValue = ReplaceSubstringInString(sAssignedValue, "SerfUserName", sDataRetrieveRecordUserName, userHash, responseBodyArrayList);
			sAssignedValue = ReplaceSubstringInString(sAssignedValue, "SerfPassword", sDataRetrieveRecordPassword, userHash, responseBodyArrayList);
			
			if (boundVariables.ContainsKey(fVar))
			{	boundVariables.Remove(fVar);
			}
			boundVariables.Add(fVar, sAssignedValue);
		}
	//---
		else if (iType == ELEMENT_XML_XSL_TRANSFORM)
		{
			// XML/XSL transform: text without slash or backslash is first tried as a session key
			// holding a DataSet; otherwise, or on failure, it is loaded as a document with no
			// XmlResolver.
			DataSet iBranchDB = null;

			XmlDataDocument tempiXmlDoc = null;

			if ((field.IndexOf("\\") == -1) && (field.IndexOf("/") == -1))
			{
				try
				{
					iBranchDB = (DataSet)userHash[field];
					if (iBranchDB != null)
					{	tempiXmlDoc = new XmlDataDocument(iBranchDB);
					}
				}
				catch
				{	iBranchDB = null;
				}
			}			

			if (tempiXmlDoc == null)
			{
				tempiXmlDoc = new XmlDataDocument();
				tempiXmlDoc.XmlResolver = null;
				try
				{
					tempiXmlDoc.Load(field);
				}
				catch
				{	tempiXmlDoc = null;
				}
			}
			
			if (tempiXmlDoc != null)
			{
				XslTransform tempiXslTransform = new XslTransform();
				// The stylesheet named by feedback is loaded without a catch, so its exceptions
				// reach the caller.
				tempiXslTransform.Load(field2);
				
				bool bSatisfied = false;
				FileStream fs = null;
				string fn = "";

				int counterXmlXsl = 0;

				// Claims an unused temp file temp1.txt, temp2.txt and so on in sSerfTextDirectory
				// by creating it; a creation failure while the file still does not exist is
				// rethrown, while one caused by a file appearing meanwhile moves on to the next
				// number.
				while (!bSatisfied)
				{
					bSatisfied = true;
					counterXmlXsl++;
					fn = sSerfTextDirectory + "temp" + counterXmlXsl + ".txt";

					if (File.Exists(fn))
					{	bSatisfied = false;
					}
					else
					{	try
						{	fs = new FileStream(fn, FileMode.Create);
						}
						catch
						{	if (!File.Exists(fn))
							{	throw;
							}
							bSatisfied = false;
						}
					}
				}
				// The claimed file is closed so the writer can open it by name.
				fs.Close();

				// The transform is written as UTF-8, appended to the output by
				// GetFileIntoArrayList, and the file deleted.
				XmlTextWriter myXWriter = new XmlTextWriter(fn, System.Text.Encoding.UTF8);
				tempiXslTransform.Transform(tempiXmlDoc, null, myXWriter);
				myXWriter.Close();
				GetFileIntoArrayList(fn, responseBodyArrayList);
				File.Delete(fn);
			}
		}
	//---
	}				// close iType loop

// conclude tables
	if (panelCount > 0)
	{	for (int h = panelCount; h > 0; h--)
		{	if (modPCClosed[h])
			{	ConcludeHtmlTableCell(responseBodyArrayList);
				modPCClosed[h] = false;
			}
			// Panels still open are closed from the deepest outward with their stored first
			// argument, then the depth is reset.
			ConcludeHtmlTableRow(responseBodyArrayList);
			bool tempB = modPRClosed[h];
			ConcludeHtmlTable(responseBodyArrayList, tempB);
		}
		panelCount = 0;
	}

	// An open option table or picture table is closed after the panels.
	if (singlePassParaFormatMode)
	{	ConcludeHtmlTable(responseBodyArrayList, true);
		singlePassParaFormatMode = false;
	}

	if (formatAsItemBody)
	{	ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);
		formatAsItemBody = false;
	}

// next insert button after item to cue up for next item
	if (!userAnswerElementSatisfied)
	{
		// With no answer control yet, listed purposes get a default answer area: true/false items
		// get radio buttons and an Answer button, other listed categories a spacer row followed by
		// a category-specific control.
		if ((iPurpose == DISPLAYforSYLLABUS)
			|| (iPurpose == DISPLAYforCHANGE)
			|| (iPurpose == DISPLAYforSTRAND)
			|| (iPurpose == DISPLAYforSURVEY)
			|| (iPurpose == DISPLAYforDIAGNOSTIC)
			|| (iPurpose == DISPLAYforEXAM) )
		{
		    if (iItemCategory == ITEM_TRUE_FALSE)
		    {
				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				
				sRadioButtonLabel = GetTranslatedOrDefaultText(TRANS_ItemTrue, userHash, responseBodyArrayList);
				AppendHtmlRadioButton("Answer", "True", false, sRadioButtonLabel, responseBodyArrayList);

				sRadioButtonLabel = GetTranslatedOrDefaultText(TRANS_ItemFalse, userHash, responseBodyArrayList);
				AppendHtmlRadioButton("Answer", "False", false, sRadioButtonLabel, responseBodyArrayList);
				hasEnteredUserText = true;

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				
				fVar = GetTranslatedOrDefaultText(TRANS_ItemAnswer, userHash, responseBodyArrayList);
				AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
				hasEnteredUserText = true;

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				hasEnteredUserText = true;
		    }
		    else if ((iItemCategory == ITEM_MULT_CHOICE)
				|| (iItemCategory == ITEM_FILLIN)
				|| (iItemCategory == ITEM_SHORT_ANSWER)
				|| (iItemCategory == ITEM_SLIDER)
				|| (iItemCategory == ITEM_IMAGE_MAP)
				|| (iItemCategory == ITEM_SCORED_EXTERNAL)
				|| (iItemCategory == ITEM_UNSCORED_EXTERNAL)
				|| (iItemCategory == ITEM_EXPOSITORY) )
			{
				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);	
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				
				if (iItemCategory == ITEM_EXPOSITORY)
				{
					// Expository items in a strand get Back and Next image links carrying item ID,
					// purpose, sVar1, sVar2 and session ModuleSection; elsewhere they, like image
					// maps, post an empty Answer with a Next button.
					if (iPurpose == DISPLAYforSTRAND)
					{	
						int tempInt = (int)userHash["ModuleSection"];
						string sNavigationCodes = sItemID + "." + iPurpose + "." + sVar1 + "." + sVar2 + "." + tempInt;

						BeginHtmlSizedTable(true, 0, 0, 7, 0, "200", "", responseBodyArrayList);

						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

							string tfVar1 = (string)userHash["BackButton"];
						
							leaderString = "<a href=\"http://";
							leaderString = leaderString + sMyIPAddress + "/Default.aspx?StrandBack" + sNavigationCodes + "\">";
							leaderString = leaderString + "<img src=\"";
							if ( (tfVar1 != null) &&
								(!tfVar1.StartsWith("http")) )  {	leaderString = leaderString + sWebDirectoryURL; }
							leaderString = leaderString + tfVar1 + "\" border=0";
							leaderString = AppendAltTextTag(leaderString, "BackButtonAltText", userHash);
							leaderString = leaderString + ">";
							AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);

							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

							string tfVar2 = (string)userHash["NextButton"];
							
							leaderString = "<a href=\"http://";
							leaderString = leaderString + sMyIPAddress + "/Default.aspx?StrandNext" + sNavigationCodes + "\">";
							leaderString = leaderString + "<img src=\"";
							if ( (tfVar2 != null) &&
								(!tfVar2.StartsWith("http")) )  {	leaderString = leaderString + sWebDirectoryURL; }
							leaderString = leaderString + tfVar2 + "\" border=0";
							leaderString = AppendAltTextTag(leaderString, "NextButtonAltText", userHash);
							leaderString = leaderString + ">";
							AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);

						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);

						ConcludeHtmlTable(responseBodyArrayList, true);
					}
					else
					{	AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Answer", "", 0, 0, false, responseBodyArrayList);
						fVar = GetTranslatedOrDefaultText(TRANS_ItemNext, userHash, responseBodyArrayList);
						AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
					}
				}
				else if (iItemCategory == ITEM_IMAGE_MAP)
				{	AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Answer", "", 0, 0, false, responseBodyArrayList);
					fVar = GetTranslatedOrDefaultText(TRANS_ItemNext, userHash, responseBodyArrayList);
					AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
				}
				else if ( (iItemCategory == ITEM_SCORED_EXTERNAL)
						|| (iItemCategory == ITEM_UNSCORED_EXTERNAL) )
				{
					// External items outside a syllabus open another form to Judge with an empty
					// Answer and Next; on a syllabus the area stays empty.
					if (iPurpose != DISPLAYforSYLLABUS)
					{
						BeginHtmlForm("post", bCenteringDueToSidebar, "http://" + sMyIPAddress + "/Default.aspx?Judge", responseBodyArrayList);
						bFormBegun = true;
						AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Answer", "", 0, 0, false, responseBodyArrayList);
					
						fVar = GetTranslatedOrDefaultText(TRANS_ItemNext, userHash, responseBodyArrayList);
						AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
					}
				}
				else
				{	
					// Remaining categories get a plain Answer button.
					fVar = GetTranslatedOrDefaultText(TRANS_ItemAnswer, userHash, responseBodyArrayList);
					AppendHtmlSubmitButton(fVar, false, responseBodyArrayList);
				}
				hasEnteredUserText = true;
				userAnswerElementSatisfied = true;
			
			// conclude table for answer area
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				hasEnteredUserText = true;
			}
		}
	}
	
	if ((iPurpose == DISPLAYforEXAM)
		|| (iPurpose == DISPLAYforSTRAND)
		|| (iPurpose == DISPLAYforSURVEY)
		|| (iPurpose == DISPLAYforDIAGNOSTIC) )
	{
		// Time limits apply only in exam, strand, survey and diagnostic views; sVar1 and sVar2 go
		// through Convert.ToInt32, so they must be numeric or null, which gives 0.
		int iItemBeingViewedInPool = Convert.ToInt32(sVar1);

		int iPoolID = Convert.ToInt32(sVar2);
		int iTimeLimit = iExam.getTimeLimitForItemInPool(iPoolID, iItemBeingViewedInPool, userHash, responseBodyArrayList);
		if (iTimeLimit > 0)
		{	int iHoursInMinutes = 0;
			int iMinutesInSeconds = iTimeLimit;
			// iHoursInMinutes counts whole minutes and iMinutesInSeconds keeps leftover seconds.
			// Example: 125 gives 2 minutes and 5 seconds with plural endings and the coupling
			// text; 60 gives 1 minute with the singular ending and no seconds.
			while (iMinutesInSeconds > 59)
			{	iHoursInMinutes++;
				iMinutesInSeconds -= 60;
			}
			leaderString = GetTranslatedOrDefaultText(TRANS_ItemTimeLimitBegin, userHash, responseBodyArrayList);
			if (iHoursInMinutes > 1)
			{	leaderString += iHoursInMinutes + GetTranslatedOrDefaultText(TRANS_ItemTimeLimitMinutesEnd, userHash, responseBodyArrayList);
			}
			else if (iHoursInMinutes > 0)
			{	leaderString += iHoursInMinutes + GetTranslatedOrDefaultText(TRANS_ItemTimeLimitMinuteEnd, userHash, responseBodyArrayList);
			}

			if (iMinutesInSeconds > 0)
			{	if (iHoursInMinutes > 0)
				{	leaderString += GetTranslatedOrDefaultText(TRANS_ItemTimeLimitCoupling, userHash, responseBodyArrayList);
				}
				if (iMinutesInSeconds > 1)
				{	leaderString += iMinutesInSeconds + GetTranslatedOrDefaultText(TRANS_ItemTimeLimitSecondsEnd, userHash, responseBodyArrayList);				
				}
				else if (iMinutesInSeconds > 0)
				{	leaderString += iMinutesInSeconds + GetTranslatedOrDefaultText(TRANS_ItemTimeLimitSecondEnd, userHash, responseBodyArrayList);
				}
			}

			leaderString += GetTranslatedOrDefaultText(TRANS_ItemTimeLimitEnd, userHash, responseBodyArrayList);

			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
		}
	}				

	// Hidden fields identify item, purpose and sVar1 to sVar6, plus sVar7 in survey review and
	// session BranchVariables when set; they are left out for grade and feedback views and for
	// layout, logon, column and scored external items. A hidden empty Answer is added only when no
	// answer input exists.
	if ((iPurpose != DISPLAYforGRADE)
		&& (iPurpose != DISPLAYforFEEDBACKS) 
		&& (iItemCategory != ITEM_CONTROL_PANEL)
		&& (iItemCategory != ITEM_MENU_BAR)
		&& (iItemCategory != ITEM_BANNER)
		&& (iItemCategory != ITEM_TRAILER)
		&& (iItemCategory != ITEM_LEFT_SIDEBAR)
		&& (iItemCategory != ITEM_RIGHT_SIDEBAR)
		&& (iItemCategory != ITEM_LOGON_FORM)
		&& (iItemCategory != ITEM_LOGOUT_FORM)
		&& (iItemCategory != ITEM_COLUMN)
		&& (iItemCategory != ITEM_SCORED_EXTERNAL) )
	{
		if (!hasEnteredUserText)		
        {
            AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Answer", "", 0, 0, false, responseBodyArrayList);
        }
		fVar = "" + iPurpose;
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "ItemID", sItemID, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Purpose", fVar, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var1", sVar1, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var2", sVar2, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var3", sVar3, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var4", sVar4, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var5", sVar5, 0, 0, false, responseBodyArrayList);
		AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var6", sVar6, 0, 0, false, responseBodyArrayList);
		if (iPurpose == DISPLAYforSURVEY_REVIEW)
		{	AppendHtmlField(null, INPUT_TYPE_HIDDEN, "Var7", sVar7, 0, 0, false, responseBodyArrayList);
		}
		string sBranchVariableDefinitionString = (string)userHash["BranchVariables"];
		if (sBranchVariableDefinitionString != null)
		{	AppendHtmlField(null, INPUT_TYPE_HIDDEN, "BranchVars", sBranchVariableDefinitionString, 0, 0, false, responseBodyArrayList);
		}
	}

	// On a syllabus the form closes before the skip notice and outer table; for other purposes it
	// closes after the outer table.
	if (iPurpose == DISPLAYforSYLLABUS)
	{	if (bFormBegun)
		{	ConcludeHtmlForm(bCenteringDueToSidebar, responseBodyArrayList);
			bFormBegun = false;
		}
	}

// next handle if item may be skipped
	int iSectionSkipping = -1;
	// Skip notices appear only in exam and change views with session SectionSkipping 1: setting 1
	// gives the still-can-skip text with a SkipItem link, 2 the must-answer text, 3 nothing, any
	// other value the can-skip text with the link.
	if (userHash.ContainsKey("SectionSkipping")) {	iSectionSkipping = (int)userHash["SectionSkipping"]; }
	if ((iPurpose == DISPLAYforEXAM) || (iPurpose == DISPLAYforCHANGE))
	{
		if (iSectionSkipping == 1)
		{	
			int tempInt = iExam.getCurrentItemSkipSetting(userHash, responseBodyArrayList);
			
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			
			if (tempInt == 1)
			{
				leaderString = GetTranslatedOrDefaultText(TRANS_ItemSkippedStillCanBegin, userHash, responseBodyArrayList)
				+ "<a href=\"http://" + sMyIPAddress + "/Default.aspx?SkipItem\">"
				+ GetTranslatedOrDefaultText(TRANS_ItemSkippedStillCanHyper, userHash, responseBodyArrayList)
				+ "</a>"
				+ GetTranslatedOrDefaultText(TRANS_ItemSkippedStillCanEnd, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, true, responseBodyArrayList);
			}
			else if (tempInt == 2)
			{	leaderString = GetTranslatedOrDefaultText(TRANS_ItemSkippedMustAnswerNow, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, true, responseBodyArrayList);			
			}
			else if (tempInt != 3)
			{	leaderString = GetTranslatedOrDefaultText(TRANS_ItemCanSkipBegin, userHash, responseBodyArrayList)
				+ "<a href=\"http://" + sMyIPAddress + "/Default.aspx?SkipItem\">"
				+ GetTranslatedOrDefaultText(TRANS_ItemCanSkipHyper, userHash, responseBodyArrayList)
				+ "</a>"
				+ GetTranslatedOrDefaultText(TRANS_ItemCanSkipEnd, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, true, responseBodyArrayList);
			}
		}
	}

// next conclude outer table
	if (noColspanTagNeeded)
	{	ConcludeHtmlTableCell(responseBodyArrayList);
		// Closes the outer body table opened before the header row.
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, bCenteringDueToSidebar);
	}

	if (bFormBegun)
	{	ConcludeHtmlForm(bCenteringDueToSidebar, responseBodyArrayList);
		bFormBegun = false;
	}

	// External items get the trailing spacer matching the one drawn before the form.
	if ((iItemCategory == ITEM_SCORED_EXTERNAL)
		|| (iItemCategory == ITEM_UNSCORED_EXTERNAL) )
	{
		if ((iPurpose == DISPLAYforEXAM)
			|| (iPurpose == DISPLAYforSTRAND)
			|| (iPurpose == DISPLAYforSURVEY)
			|| (iPurpose == DISPLAYforDIAGNOSTIC) )
		{
			AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
		}
	}

    // Clear drops the rows of every table collected in this call's DataSet while keeping their
    // structure.
    if (iDB != null)
    {
        iDB.Clear();
    }

	// A fired branch acts only on a syllabus: session BranchVariables are replaced by the branch's
	// own or removed when it has none, and an EventID prefix of 7 characters is stripped, so
	// EventID42 becomes 42 before mapping to a syllabus position.
	if ((sBranchDestination.Length > 0) && (iPurpose == DISPLAYforSYLLABUS))
	{	Syllabus syl = new Syllabus();
		if (userHash.ContainsKey("BranchVariables"))
		{	userHash.Remove("BranchVariables");
		}
		if (sBranchVariables.Length > 0)
		{	userHash.Add("BranchVariables", sBranchVariables);
		}

		string sDestination = sBranchDestination;
		if (sDestination.StartsWith("EventID"))
		{	sDestination = sDestination.Substring(7);
		}
		int tempINT = (int)userHash["Syllabus"];
		fVar = WhatSyllabusPositionIsThisEventID(tempINT, Convert.ToInt16(sDestination), userHash, responseBodyArrayList).ToString();
		// Everything this call appended since currBackValuesBegin is removed and the syllabus is
		// rendered at that position, passing 5 first; destination and position go through
		// Convert.ToInt16, so they must fit in -32768..32767.
		responseBodyArrayList.RemoveRange(currBackValuesBegin, ((responseBodyArrayList.Count - currBackValuesBegin)));
		syl.viewSyllabus(5, Convert.ToInt16(fVar), null, userHash, responseBodyArrayList);
	}

	if (iPurpose == DISPLAYforEXAM)
	{
		// In an exam with session SectionCompetency 2, a framed notice offers an ExamBreakout
		// link.
		int tempINT = (int)userHash["SectionCompetency"];
		if (tempINT == 2)
		{
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			leaderString = GetTranslatedOrDefaultText(TRANS_ItemCompExamBreakBegin, userHash, responseBodyArrayList)
			+ "<a href=\"http://" + sMyIPAddress + "/Default.aspx?ExamBreakout\">"
			+ GetTranslatedOrDefaultText(TRANS_ItemCompExamBreakHyper, userHash, responseBodyArrayList)
			+ "</a>"
			+ GetTranslatedOrDefaultText(TRANS_ItemCompExamBreakEnd, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, leaderString, false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
		}
	}
}


//··························································
// EscapeSqlLiteral
//··························································

	/**
	* doubles single quotes so a value can stand inside a quoted SQL literal
	*
	* @param sValue			value to be placed into SQL
	*/
private static string EscapeSqlLiteral(string sValue)
{
	// Null passes through unchanged; otherwise each single quote is doubled, so it's becomes it''s
	// inside a quoted literal.
	if (sValue == null)
	{	return sValue;
	}
	return sValue.Replace("'", "''");
}


	}	// close Item class
}	// close namespace
