/*
 * Builds the pages for listing, registering, reconfiguring and unregistering rows of the
 * DataSources table, and for listing and setting per-role rows of DataSourcePermissions, and
 * handles the forms those pages post. It also processes posted database-item and search forms,
 * then redisplays the syllabus or item they came from. Each public method takes the per-request
 * userHash, reads what it needs from it, and appends markup to responseBodyArrayList through
 * inherited helpers. Display methods post to Default.aspx with a keyword naming the next step and
 * carry IDs forward in hidden fields. SQL is built by concatenation, with submitted values first
 * passed through sqlIntegerValue, sqlTextValue, ConvertCriticalCharsToHtmlHexCodes or quote
 * doubling.
 */
using System;
using System.Data;
using System.Web;
using System.Collections;
using System.Data.SqlClient;


namespace Serf
{
	/// <summary>
	/// Declares no fields, so each method works only from its arguments, the database and the
	/// inherited helpers.
	/// </summary>
	public class DataSources : Utility
	{
		/// <summary>
		/// Nothing is initialised here; all per-request state arrives through userHash.
		/// </summary>
		public DataSources()
		{
		
		}

		
		// This method generates the menu of data source options.
		//
                public void DisplayDataSourcesMenu(Hashtable userHash, ArrayList responseBodyArrayList)
                {
                        string sColCellPadding = (string)userHash["ColCellPadding"];
                        int iColCellPadding = 0;
                        if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo(""))) iColCellPadding = Int32.Parse(sColCellPadding);

                        string sFillColor1 = (string)userHash["FillColor1"];

			// The heading opens the page, and every later call appends after it in
			// responseBodyArrayList, so reordering the calls reorders the page's entries.
			AppendHtmlHeading("Data Source Options",

					  true,   // Keep but not display title

					  false, // Reserve some space to display the compass

					  2,

					  userHash,

					  responseBodyArrayList);

			// The frame opened here encloses the introduction and the menu.
			// ConcludeHtmlGenericFieldFrame closes it before the user options are added, so those
			// options sit outside it.
			BeginHtmlGenericFieldFrame(true,"",

						   7,

						   userHash,

				  		   responseBodyArrayList);

			// The introductory sentence is split across two AppendHtmlText calls, each adding its
			// own entry; a third call adds the prompt.
			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Serf data sources enable you to register databases",

				       true,

				       responseBodyArrayList);

                        AppendHtmlText("",

                                       c.SCREENTEXTCOLOR,

                                       userHash,

                                       "upon which Serf database objects can operate.",

                                       true,

                                       responseBodyArrayList);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "What would you like to do?  Click one of the options listed below.",

                        true,

				       responseBodyArrayList);

			// Spacers on both sides of the menu keep it apart from the text above it and from the
			// frame's closing below it.
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			// Nearly every page in this class appends this same link menu, so adding or renaming a
			// link there changes the options on all of them.
			displayDataSourcesGenericWhatToDoMenu(userHash,responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			// The user-type options are appended after the frame closes and receive
			// c.bCenteringDueToSidebar, as on the other pages here.
			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
		}

		// End of method DisplayDataSourcesMenu() ***************************************

		public void displayDataSourcesGenericWhatToDoMenu(Hashtable userHash,
								  ArrayList responseBodyArrayList)
		{
			// The forms read ColCellPadding and FillColor1 from userHash, but this menu table uses
			// a fixed padding of 12 and a white background, so it looks the same for every user.
			BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    12, // iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    "ffffff", // sBackgroundColor,

					    responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);

			// One cell holds all six links, which are appended in the order they are listed.
			BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   1,

					   "",   // sWidth

					   null); // cellHashArr

			String sClickMenuOption1 = "<a href=\"http://" +
				c.sMyIPAddress + "/Default.aspx?ListDataSources\">" +
				"List the Data Sources</a>";

                        AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       sClickMenuOption1,
                                       true,
                                       responseBodyArrayList);

			sClickMenuOption1 = "<a href=\"http://" +
				c.sMyIPAddress + "/Default.aspx?CreateDataSource\">" +
				"Register a Data Source</a>";

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       sClickMenuOption1,
				       true,
				       responseBodyArrayList);

			sClickMenuOption1 = "<a href=\"http://" +
				c.sMyIPAddress + "/Default.aspx?DeleteDataSource\">" +
				"Unregister a Data Source</a>";

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       sClickMenuOption1,
				       true,
				       responseBodyArrayList);

			sClickMenuOption1 = "<a href=\"http://" +
				c.sMyIPAddress + "/Default.aspx?ReconfigureDataSource\">" +
				"Reconfigure a Data Source</a>";

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       sClickMenuOption1,
				       true,
				       responseBodyArrayList);
				       
			sClickMenuOption1 = "<a href=\"http://" +
				c.sMyIPAddress + "/Default.aspx?ListDataSourcePermissions\">" +
				"List Permissions</a>";

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       sClickMenuOption1,
				       true,
				       responseBodyArrayList);
				       
			sClickMenuOption1 = "<a href=\"http://" +
				c.sMyIPAddress + "/Default.aspx?SetDataSourcePermissions\">" +
				"Set Permissions</a>";

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       sClickMenuOption1,
				       true,
				       responseBodyArrayList);
				 				 
			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);

			// Closing the cell, then the row, then the table undoes the Begin calls above in
			// reverse order.
			ConcludeHtmlTable(responseBodyArrayList,true);
		}

		// End of method displayDataSourcesGenericWhatToDoMenu() ****************

		public void ListDataSources(Hashtable userHash,
					    ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading("Data Sources",

					  true,   // Keep but not display title

					  false, // Reserve some space to display the compass

					  2,

					  userHash,

					  responseBodyArrayList);

			// No filter is applied, so rows that DeleteDataSource blanked (empty Title, OwnerID 0)
			// are still returned here in DataSourceID order.
			string sCommand = "Select * from DataSources order by DataSourceID";

			SqlDataReader myReader =
				SubmitSqlExecuteReader(sCommand,
						       true,
						       userHash);

			// A null reader produces a framed message that quotes the query text instead of a
			// table. The options below are appended on both paths.
			if (null == myReader)
			{
				BeginHtmlGenericFieldFrame(true,"",

							   7,

							   userHash,

					  		   responseBodyArrayList);

				string sNoResults =

					"The SQL query printed below returned no results." +

					"  Please inform your system administrator." +

					"<p>";

				AppendHtmlText("",

					       c.SCREENTEXTCOLOR,

					       userHash,

					       sNoResults,

					       true,

					       responseBodyArrayList);

				AppendHtmlText("",

					       c.SCREENTEXTCOLOR,

					       userHash,

					       sCommand,

					       true,

					       responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			}
			else // There were results from the database
			{
				// The reader goes to AppendHtmlDataReader under the caption "Data Sources" and is
				// closed only after that call returns.
				AppendHtmlDataReader(myReader,

						     "Data Sources",

						     true,

						     16,

						     4,

						     false,

						     userHash,

						     responseBodyArrayList);

                                myReader.Close();
			}

			// This options block sits outside both branches, so the page always ends with the menu
			// and the user options, whether or not a reader came back.
			AppendHtmlBreak(responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",

						   7,

						   userHash,

				  		   responseBodyArrayList);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Data Source Options",

				       true,

				       responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			displayDataSourcesGenericWhatToDoMenu(userHash,

							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,

						      responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
                }


		// This method generates the form for the Data Source Creation.
		// The form asks for: 
		//
		// Data Source Title
		// Data Source Connect String
		// Owner ID
		public void DisplayCreateDataSourceForm(Hashtable userHash,
							ArrayList responseBodyArrayList)
		{
			// ColCellPadding and FillColor1 style both input tables below. A missing or empty
			// padding setting gives 0; a non-numeric one makes Int32.Parse throw FormatException
			// before any markup is added.
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
				iColCellPadding = Int32.Parse(sColCellPadding);

			string sFillColor1 = (string)userHash["FillColor1"];

			// The form posts to the createDataSource keyword. Its Title, DataSource and OwnerID
			// fields are the names CreateDataSource reads back from the request. The form stays
			// open across the heading, the frame and both tables and is closed by ConcludeHtmlForm
			// after the submit button.
			BeginHtmlForm("post", 		  

						      true,   // Don't write it to the file, only add to Arraylist

						      "http://" + c.sMyIPAddress + "/Default.aspx?createDataSource",

						      responseBodyArrayList);

			AppendHtmlHeading("Register a Data Source",

					  true,   // Keep but not display title

					  false, // Reserve some space to display the compass

					  2,

					  userHash,

					  responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",

						   7,

						   userHash,

				  		   responseBodyArrayList);

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Fill in the blanks to give this data source",

				       true,

				       responseBodyArrayList);

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "a titleand a database connection string.",

				       true,

				       responseBodyArrayList);

		  	BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    sFillColor1, // sBackgroundColor,

					    responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   3,

					   "", // No width

					   null); // cellHashArr

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Title",

				       false,

				       responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   2,

					   "", // No width

					   null); // cellHashArr

		  	// The input is named Title, matching myRequest["Title"] in CreateDataSource. Null is
		  	// passed as its value here, whereas the reconfigure form passes the stored title.
		  	AppendHtmlField("",

					1,

					"Title",

					null,

					70,

					252,

					true, // Don't write it to the file, only add to Arraylist

					responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

                  	ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   3,

					   "", // No width

					   null); // cellHashArr

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Connection String",

				       false,

				       responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   2,

					   "", // No width

					   null); // cellHashArr

		  	// The connection string is typed into a field named DataSource, which CreateDataSource
		  	// reads and stores in the DataSource column.
		  	AppendHtmlField("",

					1,

					"DataSource",

					null,

					70,

					252,

					true, // Don't write it to the file, only add to Arraylist

					responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

                  	ConcludeHtmlTableRow(responseBodyArrayList);

			// The first table holds only the title and the connection string; the owner menu gets
			// a table of its own after one line of instructions.
			ConcludeHtmlTable(responseBodyArrayList,true);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Select the person who will own this data source.",

				       true,

				       responseBodyArrayList);

			BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    sFillColor1, // sBackgroundColor,

					    responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   3,

					   "", // No width

					   null); // cellHashArr

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Data Source Owner",

				       false,

				       responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   1,

					   "", // No width

					   null); // cellHashArr

		  	// The owner menu lists Users rows whose UserType is below 4, keyed by UserID and
		  	// labelled from LastName, FirstName and SerfName joined by ", " and " -- ", so an
		  	// entry reads like Last, First -- serfname. The extra "None Right Now" choice posts
		  	// "0", which sqlIntegerValue passes unchanged into OwnerID.
		  	AppendHtmlDropdownMenuFedFromTable("OwnerID",

						     	   1,

						    	   "Users",

						    	   "None Right Now",

						    	   "0",

						   	   "UserID",

                                                            "UserType < 4",

						    	   "",

						    	   "LastName",

						    	   ", ",

						    	   "FirstName",

						    	   " -- ",

						    	   "SerfName",

						    	   "",

						    	   "",

						    	   "",

						    	   "",

					     	   	   60,

						   	   userHash,

						   	   responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

                  	ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList,true);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "To register the data source, click the Register button.",

				       true,

				       responseBodyArrayList);

			// The frame is closed before the form, undoing the order in which they were opened.
			AppendHtmlSubmitButton("Register",

					       false,

					       responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

			// The options frame comes after ConcludeHtmlForm, so its links are not part of the
			// posted form.
			BeginHtmlGenericFieldFrame(true,"",

						   7,

						   userHash,

				  		   responseBodyArrayList);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Data Source Options",

				       true,

				       responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			displayDataSourcesGenericWhatToDoMenu(userHash,

							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,

						      responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
		}
		// End of DisplayCreateDataSourceForm() *************************
		
		public void DisplayDeleteDataSourceForm(Hashtable userHash,
							ArrayList responseBodyArrayList)
		{
			// The form itself comes from displayDeleteDataSourceFormGuts, which DeleteDataSource
			// also calls, with a different title, after a successful unregister. This method only
			// adds the options frame and the user options after it.
			displayDeleteDataSourceFormGuts("Unregister a Data Source",
				 			userHash,
				 			responseBodyArrayList);
                        BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
		}
		
		
		/// <summary>
		/// Builds the unregister form without any options menu, so each caller appends its own
		/// ending. The form posts the DataSourceID menu to the deleteDataSource keyword and uses
		/// sTitle as its heading.
		/// </summary>
		public void displayDeleteDataSourceFormGuts(string sTitle,
							    Hashtable userHash,
							    ArrayList responseBodyArrayList)
		{
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
				iColCellPadding = Int32.Parse(sColCellPadding);

			String sListOfItems = null;

			BeginHtmlForm("post", 		  

						      true,   // Don't write it to the file, only add to Arraylist

						      "http://" + c.sMyIPAddress + "/Default.aspx?deleteDataSource",

						      responseBodyArrayList);

			AppendHtmlHeading(sTitle,

					  true,   // Keep but not display title

					  false, // Reserve some space to display the compass

					  2,

					  userHash,

					  responseBodyArrayList);

                        BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

			sListOfItems = "Pull down the menu to select the data source you want to";

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       sListOfItems,

				       true,

				       responseBodyArrayList);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "disconnect, and click the Unregister button.",

				       true,

				       responseBodyArrayList);

			// No where clause and no "none" choice are passed, so the menu is built from every
			// DataSources row, using DataSourceID and Title. The permission form, by contrast,
			// skips data sources whose title is empty.
			AppendHtmlDropdownMenuFedFromTable("DataSourceID",

						     	   1,

						    	   "DataSources",

						    	   "",  // sNoneRightNowString

						    	   "",  // sNoneCode

						    	   "DataSourceID",

						    	   "",  // sWhereClauseOmittingKeyword_WHERE

						    	   "",  // sGroupByClauseOmittingKeyword_GROUP_BY

						    	   "Title",

						    	   "",  // sInfix1

						    	   "",  // sColumn2

						    	   "",  // sInfix2

						    	   "",  // sColumn3

						    	   "",  // sOrderByClauseOmittingKeyword_ORDER_BY

						    	   "",

						    	   "",  // sColumnForSelectedComparison

						    	   "",  // sSelected

					     	   	60,

						   	userHash,

						   	responseBodyArrayList);

                        	AppendHtmlBreak(responseBodyArrayList);

			// Pressing Unregister posts the selected DataSourceID, which DeleteDataSource reads.
			AppendHtmlSubmitButton("Unregister",

					       false,

					       responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);
		}

		/// <summary>
		/// Unregisters the data source posted as DataSourceID. Its role permissions are deleted
		/// first; then the DataSources row is either deleted or blanked, depending on the ID. Which
		/// page is shown depends only on how many rows that second statement affected.
		/// </summary>
		public void DeleteDataSource(Hashtable userHash,
					     ArrayList responseBodyArrayList)
		{

			HttpRequest myRequest =	(HttpRequest)userHash["HttpRequest"];

			string sDataSourceID = myRequest["DataSourceID"];

			bool bMissingData = false;

			// An absent or empty DataSourceID ends the method with a feedback message before any
			// SQL runs.
			if ((sDataSourceID == null) || (sDataSourceID.Length == 0))
			{
				bMissingData = true;
			}

			if (bMissingData)
			{
				AppendHtmlTotalFeedbackMessage("Unregister a DataSource",

						               "You left a field blank on the Data Source Unregister page.",

						               "The data source was not deleted.",

							       "",

							       "",

						               userHash,

						               responseBodyArrayList);

				return;
			}

			// Permissions are deleted first for both kinds of row, so a data source that is only
			// blanked below still loses every role grant. A non-numeric ID becomes NULL through
			// sqlIntegerValue, and DataSourceID = NULL matches no row under standard SQL
			// comparison.
			String sQuery = "delete from DataSourcePermissions where DataSourceID = " + sqlIntegerValue(sDataSourceID);

			int iRecordsAffected = SubmitSQLExecuteNonQuery(sQuery,userHash);

			// Convert.ToInt32 throws FormatException on text that is not a whole number. By then
			// the permission delete has already been sent.
			int iID = System.Convert.ToInt32(sDataSourceID.ToString());

			// IDs below c.identityDataSourceIDinDataSourcesTable are deleted outright. IDs at or
			// above it keep their row, with OwnerID and Type set to 0 and TimeCreated, DataSource
			// and Title emptied. So an ID one less than that value is deleted, while an ID equal
			// to it is blanked.
			if (iID < c.identityDataSourceIDinDataSourcesTable)
			{
				sQuery = "delete from DataSources where DataSourceID = " + sqlIntegerValue(sDataSourceID);
			}
			else
			{
				sQuery = "update DataSources set ";

				sQuery = sQuery + "OwnerID = 0, ";

				sQuery = sQuery + "TimeCreated = '', ";

				sQuery = sQuery + "Type = 0, ";

				sQuery = sQuery + "DataSource = '', ";

				sQuery = sQuery + "Title = '' ";

				sQuery = sQuery + "where DataSourceID = " + sqlIntegerValue(sDataSourceID);
			}

			// Only this statement's row count decides success, because the permission delete's
			// count is overwritten. A data source with no permissions therefore still succeeds
			// when its own row changes.
			iRecordsAffected = SubmitSQLExecuteNonQuery(sQuery,userHash);

			// On success the unregister form is redrawn under the heading "Data Source
			// Unregistered", so another data source can be chosen straight away; the usual options
			// follow.
			if (0 != iRecordsAffected)
			{
				displayDeleteDataSourceFormGuts("Data Source Unregistered",
							userHash,
							responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",
							   7,
							   userHash,
							   responseBodyArrayList);
				AppendHtmlText("",
					       c.SCREENTEXTCOLOR,
					       userHash,
					       "Data Source Options",
					       true,
					       responseBodyArrayList);
				AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

				displayDataSourcesGenericWhatToDoMenu(userHash,
								      responseBodyArrayList);

				AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

				ConcludeHtmlGenericFieldFrame(true,
							      responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel(true,
								     userHash,
								     c.bCenteringDueToSidebar,
								     responseBodyArrayList);
				return;
			}
			else
			{
				// Zero rows affected, for example when the posted ID matches no row, gives this
				// message without the form or the options menu.
				AppendHtmlTotalFeedbackMessage("Data Source Not Unregistered",
						               "An error has occured.",
							       "The data source was not unregistered.",
							       "",
							       "",
						               userHash,
						               responseBodyArrayList);
			}
		}
		
                /// <summary>
                /// First step of reconfiguring. It shows a menu of data sources and posts the
                /// chosen DataSourceID to the reconfigureSpecificDataSource keyword.
                /// DisplayReconfigureSpecificDataSourceForm reads that ID to prefill its form.
                /// </summary>
                public void DisplayReconfigureDataSourceForm(Hashtable userHash,
                                                             ArrayList responseBodyArrayList)
                {
                        AppendHtmlHeading("Reconfigure an Existing Data Source",

                                          true,   // Keep but not display title

                                          false, // Reserve some space to display the compass

                                          2,

                                          userHash,

                                          responseBodyArrayList);

			// The padding and fill colour style the single selection table below.
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
				iColCellPadding = Int32.Parse(sColCellPadding);

			string sFillColor1 = (string)userHash["FillColor1"];

                        BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

			// Only the DataSourceID menu and the Reconfigure button lie inside this form.
			BeginHtmlForm("post", 		  

						      true,   // Don't write it to the file, only add to Arraylist

						      "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureSpecificDataSource",

						      responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Pull down the menu to select the data source you want",
				       true,
				       responseBodyArrayList);

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "to reconfigure, then click the Reconfigure button.",
				       true,
				       responseBodyArrayList);

		  	BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    sFillColor1, // sBackgroundColor,

					    responseBodyArrayList);

		  	BeginHtmlTableRow(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   2,

					   "", // No width

					   null); // cellHashArr

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Data Source",

				       false,

				       responseBodyArrayList);

			// This is the same all-rows menu as on the unregister form, placed in the same cell as
			// its "Data Source" label.
			AppendHtmlDropdownMenuFedFromTable("DataSourceID",

						     	   1,

						    	   "DataSources",

						    	   "",  // sNoneRightNowString

						    	   "",  // sNoneCode

						    	   "DataSourceID",

						    	   "",  // sWhereClauseOmittingKeyword_WHERE

						    	   "",  // sGroupByClauseOmittingKeyword_GROUP_BY

						    	   "Title",

						    	   "",  // sInfix1

						    	   "",  // sColumn2

						    	   "",  // sInfix2

						    	   "",  // sColumn3

						    	   "",  // sOrderByClauseOmittingKeyword_ORDER_BY

						    	   "",

						    	   "",  // sColumnForSelectedComparison

						    	   "",  // sSelected

					     	   	60,

						   	userHash,

						   	responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

                  	ConcludeHtmlTableRow(responseBodyArrayList);

                  	ConcludeHtmlTable(responseBodyArrayList,true);

                  	AppendHtmlNewParagraph(responseBodyArrayList);

			// Reconfigure submits the selected ID; the next page shows a feedback message if none
			// arrives.
			AppendHtmlSubmitButton("Reconfigure",

					       false,

					       responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

			// The options frame starts after the form is closed, so its links are not posted.
			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);


                }
		// End of DisplayReconfigureDataSourceForm() *************************	

                public void DisplayReconfigureSpecificDataSourceForm(Hashtable userHash,
                                                                    ArrayList responseBodyArrayList)
                {

                        // The DataSourceID comes from the menu on
                        // DisplayReconfigureDataSourceForm. Without it, the method stops with a
                        // feedback message and builds no form.
                        HttpRequest myRequest = (HttpRequest)userHash["HttpRequest"];

                        string sDataSourceID = myRequest["DataSourceID"];

                        bool bMissingData = false;

                        if ((null == sDataSourceID) || (0 == sDataSourceID.Length))
			{
				bMissingData = true;
			}

			if (bMissingData)
			{
				AppendHtmlTotalFeedbackMessage("Reconfigure a Data Source",

						               "You left a field blank on the Reconfigure Data Source page.",

						               "The data source was not modified.",

							       "",

							       "",

						               userHash,

						               responseBodyArrayList);

				return;
			}



                        // These defaults are what the form shows when no row matches the ID: empty
                        // Title and DataSource fields and an empty selected value for the owner
                        // menu.
                        string sOwnerID = "";

			// Get the data source's current settings into some strings so we can 
			// use them to preset default menu selections and formatting on
			// the Reconfigure form

			string sTitle= "";

			string sDataSource = "";

                        // Pull the data source from the database.

			string sQuery = "Select * from DataSources where DataSourceID = " + sqlIntegerValue(sDataSourceID);


                        // Only the first returned row is read.
                        SqlDataReader myReader = SubmitSqlExecuteReader(sQuery,true,userHash);

                        if (null != myReader)
                        {
                                if (myReader.Read())
                                {
                                        // OwnerID is unboxed as int and turned into text, e.g. 7
                                        // becomes "7". It is later passed as sSelected so the
                                        // owner menu preselects the matching UserID. These direct
                                        // casts throw InvalidCastException if a column holds
                                        // DBNull.
                                        sOwnerID = "" + (int)myReader["OwnerID"];

                                        // The title is trimmed here and decoded only when it is
                                        // shown.
                                        sTitle =  (string)myReader["Title"];

                                        if (null != sTitle)
                                                sTitle = sTitle.Trim();
                                        else
                                                sTitle = "";

					sDataSource = (string)myReader["DataSource"];
					
                                        if (null != sDataSource)
                                                sDataSource = sDataSource.Trim();
                                        else
                                                sDataSource = "";
                                }

                                // The reader is closed inside the null check, so it is closed
                                // whether or not a row was found.
                                myReader.Close();
                        }


                        AppendHtmlHeading("Reconfigure a Data Source",

                                          true,   // Keep but not display title

                                          false, // Reserve some space to display the compass

                                          2,

                                          userHash,

                                          responseBodyArrayList);


                        // The same rule as elsewhere applies: a null or empty ColCellPadding gives
                        // 0, and any other value goes through Int32.Parse.
                        string sColCellPadding = (string)userHash["ColCellPadding"];

                        int iColCellPadding = 0;

                        if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))

                                iColCellPadding = Int32.Parse(sColCellPadding);


                        BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);


                        // The form posts to the reconfigureDataSource keyword. It carries Title,
                        // DataSource, OwnerID and the hidden DataSourceID, the four values
                        // ReconfigureDataSource reads.
                        BeginHtmlForm("post", 		  

						      true,   // Don't write it to the file, only add to Arraylist

						      "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureDataSource",

						      responseBodyArrayList);

			AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "You chose to reconfigure the data source named",

				       true,

				       responseBodyArrayList);


                        // Titles are stored after ConvertCriticalCharsToHtmlHexCodes, so
                        // ConvertHtmlHexCodesToChars turns them back into readable text. A period
                        // is appended to close the sentence above.
                        string sMessage = ConvertHtmlHexCodesToChars(sTitle,false) + ".";

                        AppendHtmlText("",

                                       c.SCREENTEXTCOLOR,

                                       userHash,

                                       sMessage,

                                       true,

                                       responseBodyArrayList);


                        // The hidden DataSourceID is how ReconfigureDataSource knows which row to
                        // update. Without it, sqlIntegerValue yields NULL and the update changes
                        // no row.
                        AppendHtmlField(null,  // Pass null to hide the form from the user

                                        3,

                                        "DataSourceID",

					sDataSourceID,

                                        0,0,// ReservedSpace0, ReservedSpace1

                                        true, // this method has a new 'true' parameter at the end,

                                        responseBodyArrayList);


			string sFillColor1 = (string)userHash["FillColor1"];

		  	BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    sFillColor1, // sBackgroundColor,

					    responseBodyArrayList);

                        BeginHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList,

                                           2,

                                           3,

                                           "", // No width

                                           null); // cellHashArr

                        AppendHtmlText("",

                                       c.SCREENTEXTCOLOR,

                                       userHash,

                                       "Title",

                                       false,

                                       responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList,

                                           2,

                                           2,

                                           "", // No width

                                           null); // cellHashArr

                        // The field is prefilled with the decoded title. On submit,
                        // ReconfigureDataSource encodes the text again before storing it.
                        AppendHtmlField("",

                                        1,

                                        "Title",

                                        ConvertHtmlHexCodesToChars(sTitle,false),

                                        70,

                                        252,

                                        true, // Don't write it to the file, only add to Arraylist

                                        responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        ConcludeHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList,

                                           2,

                                           3,

                                           "", // No width

                                           null); // cellHashArr

                        AppendHtmlText("",

                                       c.SCREENTEXTCOLOR,

                                       userHash,

                                       "Connection String",

                                       false,

                                       responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList,

                                           2,

                                           2,

                                           "", // No width

                                           null); // cellHashArr

                        // The connection string gets the same decoding, since CreateDataSource and
                        // ReconfigureDataSource both store it encoded.
                        AppendHtmlField("",

                                        1,

                                        "DataSource",

                                        ConvertHtmlHexCodesToChars(sDataSource,false),

                                        70,

                                        252,

                                        true, // Don't write it to the file, only add to Arraylist

                                        responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        ConcludeHtmlTableRow(responseBodyArrayList);

                        ConcludeHtmlTable(responseBodyArrayList,true);

                        AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Select the person who will own this data source.",

				       true,

				       responseBodyArrayList);

			BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    sFillColor1, // sBackgroundColor,

					    responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   3,

					   "", // No width

					   null); // cellHashArr

		  	AppendHtmlText("",

				       c.SCREENTEXTCOLOR,

				       userHash,

				       "Data Source Owner",

				       false,

				       responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

		  	BeginHtmlTableCell(responseBodyArrayList,

					   2,

					   1,

					   "", // No width

					   null); // cellHashArr

		  	// This is the same Users menu as on the create form, but UserID is named as the
		  	// comparison column and sOwnerID as the selected value, so the current owner is
		  	// preselected. When no row was found, sOwnerID is empty.
		  	AppendHtmlDropdownMenuFedFromTable("OwnerID",

						     	   1,

						    	   "Users",

						    	   "None Right Now",

						    	   "0",

						   	   "UserID",

                                                            "UserType < 4",

						    	   "",

						    	   "LastName",

						    	   ", ",

						    	   "FirstName",

						    	   " -- ",

						    	   "SerfName",

						    	   "",

						    	   "",

						    	   "UserID",

						    	   sOwnerID,

					     	   	   60,

						   	   userHash,

						   	   responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);

                  	ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList,true);

			AppendHtmlNewParagraph(responseBodyArrayList);
			

                        AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "To register the changes, click the Reconfigure button.",
				       true,
				       responseBodyArrayList);

			AppendHtmlSubmitButton("Reconfigure",

					       false,

					       responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
                }
		// End of DisplayReconfigureSpecificDataSourceForm() **********




		// Validates form, then inserts an additional row into the DataSources table.
		// Each call will create a new row.

		public void CreateDataSource(Hashtable userHash,
					    ArrayList responseBodyArrayList)
		{

			// Title, DataSource and OwnerID are the field names used by
			// DisplayCreateDataSourceForm.
			HttpRequest myRequest =	(HttpRequest)userHash["HttpRequest"];

			string sTitle = myRequest["Title"];

			string sDataSource = myRequest["DataSource"];

			string sOwnerID = myRequest["OwnerID"];


			// Only the title and the connection string are required. An absent or non-numeric
			// OwnerID is not rejected; it reaches the insert as NULL through sqlIntegerValue.
			if ((sTitle == null) || (sTitle.CompareTo("") == 0) ||

				(sDataSource == null) || (sDataSource.CompareTo("") == 0))
			{
				AppendHtmlTotalFeedbackMessage("Data Source Not Created",

						               "The data source was not created because of a blank",
                                                               "not completed on the Data Source Creation page.",
							       "",
							       "",
						               userHash,
						               responseBodyArrayList);
				return;
			}

			// Quick check to avoid duplicating the data source title

			string sQuery = "select DataSourceID from DataSources where ";

			// The title is encoded the same way it is stored, so the comparison is made against
			// stored titles in their stored form.
			sQuery = sQuery + "Title = '" +

				ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";

			bool bDuplicateDataSource = false;

			// A non-null result means some row already has this title; a null result lets creation
			// continue.
			Object oResult = SubmitSqlExecuteScalar(sQuery,userHash);

			if (null != oResult)
			{
				bDuplicateDataSource = true;
			}

			if (bDuplicateDataSource)
			{
				AppendHtmlTotalFeedbackMessage("Data Source Not Created",

						               "The data source \"" +

							       sTitle +

							       "\"",

							       "was not created because it already exists.",

						    	       "",
                                                               "The title must be unique.",

						               userHash,

						               responseBodyArrayList);

				return;
			}

                        // The ID is fetched here and written explicitly as the first value of the
                        // insert, rather than being left for the table to assign.
                        int iDataSourceID =

                                GetIdentityForColumnInTable("DataSources",

                                                            "DataSourceID",

                                                            userHash,
                                                            responseBodyArrayList);


			// If iDataSourceID returns zero, that means there were no rows in the
			// table so that there's no identity column that can serve as a
			// primary key.  We have to create one through an identity column
			// in the data columns.
			// 
			// Retry GetIdentityForColumnInTable once.
			if (0 == iDataSourceID)
			{
				// The retry uses identical arguments. If it also returns 0, the row is inserted
				// with DataSourceID 0.
				iDataSourceID =

					GetIdentityForColumnInTable("DataSources",
			     				    	    "DataSourceID",
 							    	    userHash,
							    	    responseBodyArrayList);
			}

			// Create the row

                        JavaDate jd = new JavaDate();

			// The values are positional, so the DataSources columns must be in the order ID,
			// OwnerID, Type, TimeCreated, Title, DataSource. New rows get Type 1, which
			// DeleteDataSource resets to 0 when it blanks a row. Title and DataSource are stored
			// encoded, which is why the readers in this class decode them.
			sQuery =

					"insert into DataSources values (" +

					iDataSourceID + ", " +

					sqlIntegerValue(sOwnerID) + ", " +

					"1, " +

					"'" + jd.getTime() + "', " +

					"'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', " +

					"'" + ConvertCriticalCharsToHtmlHexCodes(sDataSource) + "')";

			// A non-zero count is taken as proof that the row was added; a count of 0 leads to the
			// error page.
			int iRecordsAffected = SubmitSQLExecuteNonQuery(sQuery,userHash);



			// Confirm that the intended record was actually added

			if (0 != iRecordsAffected)
			{
				AppendHtmlHeading("Data Source Created",

						  true,   // Keep but not display title

						  false, // Reserve some space to display the compass

						  2,

						  userHash,

						  responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true,"",
							   7,
							   userHash,
					  		   responseBodyArrayList);

			  	AppendHtmlText("",
					       c.SCREENTEXTCOLOR,
					       userHash,
					       "The data source was created as you requested.",
					       true,
					       responseBodyArrayList);

				AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

				displayDataSourcesGenericWhatToDoMenu(userHash,
								      responseBodyArrayList);

				AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

				ConcludeHtmlGenericFieldFrame(true,
							      responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel(true,
								     userHash,
								     c.bCenteringDueToSidebar,
								     responseBodyArrayList);
				return;
			}
			else
			{
                                // The message quotes the submitted title as typed, not its encoded
                                // form.
                                string sFeedback_n7 = "";

				sFeedback_n7 = "The data source \"" +

					sTitle +

					"\" was not created.";

				AppendHtmlTotalFeedbackMessage("Data Source Not Created",

						               "An error has occurred.",

							       sFeedback_n7,

							       "",

							       "",

						               userHash,

						               responseBodyArrayList);
			}
		}

		// End of method CreateDataSource() *************************

                // Validates form, then update's an existing row in the Data Sources table.


                public void ReconfigureDataSource(Hashtable userHash,
                                           ArrayList responseBodyArrayList)
                {

                        // The hidden DataSourceID and the three edited fields come from
                        // DisplayReconfigureSpecificDataSourceForm.
                        HttpRequest myRequest = (HttpRequest)userHash["HttpRequest"];

                        string sDataSourceID = myRequest["DataSourceID"];

                        string sTitle = myRequest["Title"];

                        string sDataSource = myRequest["DataSource"];

                        string sOwnerID = myRequest["OwnerID"];

                        // Only the title is required here. Unlike CreateDataSource, an empty
                        // connection string is accepted and stored.
                        if ((sTitle == null) || (sTitle.CompareTo("") == 0))
                        {
                                AppendHtmlTotalFeedbackMessage("Data Source Not Modified",

                                                               "The data source was not created because of a blank",

                                                               "not completed on the Reconfigure Data Source page.",
                                                               "",
                                                               "",
                                                               userHash,
                                                               responseBodyArrayList);

                                return;
                        }



                        // Update the row

                        string sQuery = "update DataSources set" +

                                        " OwnerID = " + sqlIntegerValue(sOwnerID) + ","+

                                        " Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'," +

                                        " DataSource = '" + ConvertCriticalCharsToHtmlHexCodes(sDataSource) + "'" +

                                        " where DataSourceID = " + sqlIntegerValue(sDataSourceID);

                        // The update rewrites OwnerID, Title and DataSource and leaves Type and
                        // TimeCreated unchanged. A missing DataSourceID becomes NULL and matches
                        // no row, so iRecordsAffected is 0 and the failure page is shown.
                        int iRecordsAffected = SubmitSQLExecuteNonQuery(sQuery,userHash);



                        // Confirm that the intended record was actually updated

                        if (0 != iRecordsAffected)
                        {
                                AppendHtmlHeading("Data Source Reconfigured",

                                                  true,   // Keep but not display title

                                                  false, // Reserve some space to display the compass

                                                  2,

                                                  userHash,

                                                  responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true,"",
							   7,
							   userHash,
					  		   responseBodyArrayList);
                                AppendHtmlText("",
                                               c.SCREENTEXTCOLOR,
                                               userHash,
                                               "The data source was reconfigured as you requested.",
                                               true,
                                               responseBodyArrayList);

                                AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

				displayDataSourcesGenericWhatToDoMenu(userHash,
								      responseBodyArrayList);
				AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true,

							      responseBodyArrayList);

                                AppendHtmlBreak(responseBodyArrayList);

                                AppendHtmlOptionsForUserTypeAndLevel(true,
                                                                     userHash,
                                                                     c.bCenteringDueToSidebar,
                                                                     responseBodyArrayList);
                                return;
                        }
                        else
                        {
                                string sFeedback_n7 = "";

                                sFeedback_n7 = "The data source \"" +

                                        sTitle +

                                        "\" was not reconfigured.";

                                AppendHtmlTotalFeedbackMessage("Data Source Not Reconfigured",

                                                               "An error has occurred.",

                                                               sFeedback_n7,
                                                               "",
                                                               "",
                                                               userHash,
                                                               responseBodyArrayList);
                        }

                }
                // End of ReconfigureDataSource() *******************************
                
                public void displaySetDatasourcePermissionsForm(Hashtable userHash,
                                                             ArrayList responseBodyArrayList)
                {
                        // Role chooser: the selected RoleID is posted to the
                        // AssignDataSourcePermissionsToRole keyword.
                        // displayAssignDataSourcePermissionsToRoleForm reads RoleID to list that
                        // role's permissions.
                        AppendHtmlHeading("Assign/Unassign Data Source Permissions to Roles",
                        
                        	true,   // Keep but not display title
				false, // Reserve some space to display the compass
				2,
				userHash,
				responseBodyArrayList);
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
				iColCellPadding = Int32.Parse(sColCellPadding);
			string sFillColor1 = (string)userHash["FillColor1"];
                        BeginHtmlGenericFieldFrame(true,"",7,
				   userHash,
				   responseBodyArrayList);
		BeginHtmlForm("post", 		  
			      true,   // Don't write it to the file, only add to Arraylist
			      "http://" + c.sMyIPAddress + "/Default.aspx?AssignDataSourcePermissionsToRole",
		      	      responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Pull down the menu to select the role to which you want",
				       true,
				       responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "to assign data source permissions, then click the Permissions button.",
				       true,
				       responseBodyArrayList);
		  	BeginHtmlSizedTable(true,
					    1, // sMenuButtonBorder,
					    0, // iColCellSpacing,
					    iColCellPadding,
					    0, // iTableWidth,
					    "", // sBackgroundImage
                                            sFillColor1, // sBackgroundColor,
					    responseBodyArrayList);
		  	BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
					   2,
					   2,
					   "", // No width
					   null); // cellHashArr
		  	AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Role",
				       false,
				       responseBodyArrayList);
			// Only RolesIndex rows with a non-empty Title are offered; each option posts its
			// RoleID and shows its Title.
			AppendHtmlDropdownMenuFedFromTable("RoleID",
						     	   1,
						    	   "RolesIndex",
						    	   "",  // sNoneRightNowString
						    	   "",  // sNoneCode
						    	   "RoleID",
						    	   "Title <> ''",  // sWhereClauseOmittingKeyword_WHERE
						    	   "",  // sGroupByClauseOmittingKeyword_GROUP_BY
						    	   "Title",
						    	   ", ",
						    	   "", // sColumn2
						    	   "", // sInfix2
						    	   "", // sColumn3
						    	   "",  // sOrderByClauseOmittingKeyword_ORDER_BY
						    	   "",
						    	   "",  // sColumnForSelectedComparison
						    	   "",  // sSelected
					     	   	60,
						   	userHash,
						   	responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);
		  	ConcludeHtmlTable(responseBodyArrayList,true);
                  	AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlSubmitButton("Permissions",
					       false,
					       responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   
			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   
			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);


		}
		// End of displaySetDatasourcePermissionsForm() *************************		
		
		public void displayAssignDataSourcePermissionsToRoleForm(Hashtable userHash,
                                                                    ArrayList responseBodyArrayList)
		{
			// RoleID comes from the role menu. Without it, a feedback message is shown and nothing
			// is read from the database.
			HttpRequest myRequest = (HttpRequest)userHash["HttpRequest"];
			string sRoleID = myRequest["RoleID"];
                        string sMessage = "";

			bool bMissingData = false;

			if ((null == sRoleID) || (0 == sRoleID.Length))
			{
				bMissingData = true;
			}

			if (bMissingData)
			{
				AppendHtmlTotalFeedbackMessage("Assign Data Source Permissions to Role",
						               "You left a field blank on the Assign Data Source Permissions to Role page.",
						               "The permissions were not modified.",
							       "",
							       "",
						               userHash,
						               responseBodyArrayList);

				return;
			}
			// Get the current settings into some strings so we can 
			// use them to preset default menu selections and formatting on
			// the form
			string sTitle = "";
			
			// Pull the role title from the database.
			string sQuery = "Select title from RolesIndex where RoleID = " + sqlIntegerValue(sRoleID);
                        // This lookup only labels the page. If no role matches, sTitle stays empty
                        // and the sentence shows just a period.
                        SqlDataReader myReader = SubmitSqlExecuteReader(sQuery,true,userHash);
                        if (null != myReader)
                        {
                                if (myReader.Read())
                                {
                                        sTitle =  (string)myReader["Title"];
                                        if (null != sTitle)
                                                sTitle = sTitle.Trim();
                                        else
                                                sTitle = "";
                                }
                                myReader.Close();
                        }

                        AppendHtmlHeading("Assign Data Source Permissions to a Role",
                                          true,   // Keep but not display title
                                          false, // Reserve some space to display the compass
                                          2,
                                          userHash,
                                          responseBodyArrayList);

                        string sColCellPadding = (string)userHash["ColCellPadding"];
                        int iColCellPadding = 0;
                        if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
                                iColCellPadding = Int32.Parse(sColCellPadding);
                        BeginHtmlGenericFieldFrame(true,"",7,
				   userHash,
				   responseBodyArrayList);
                        // The form posts the hidden RoleID and the chosen PermissionIndex radio
                        // value to the AssignSpecificDataSourcePermissionsToRole keyword.
                        BeginHtmlForm("post", true, 
			      "http://" + c.sMyIPAddress + 
				      "/Default.aspx?AssignSpecificDataSourcePermissionsToRole",
			      responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "You chose to assign data source permissions to the role named",
				       true,
				       responseBodyArrayList);

                        sMessage = ConvertHtmlHexCodesToChars(sTitle,false) + ".";
                        AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       sMessage,
                                       true,
                                       responseBodyArrayList);
                        AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       "Select the permissions you want to change or add.",
                                       true,
                                       responseBodyArrayList);
                        // RoleID is carried to the next form, which needs it to rerun the same
                        // permission query.
                        AppendHtmlField(null,  // Pass null to hide the form from the user
                                        3,
                                        "RoleID",
					sRoleID,
                                        0,0,// ReservedSpace0, ReservedSpace1
                                        true, // this method has a new 'true' parameter at the end,
                                        responseBodyArrayList);

			string sFillColor1 = (string)userHash["FillColor1"];
		  	BeginHtmlSizedTable(true,
					    1, // sMenuButtonBorder,
					    0, // iColCellSpacing,
					    iColCellPadding,
					    0, // iTableWidth,
					    "", // sBackgroundImage
					    sFillColor1, // sBackgroundColor,
					    responseBodyArrayList);


			// Seven parallel lists hold one permission row per index. Entry i of every list
			// describes the same row, and i is also that row's radio button value, so the lists
			// must grow together.
			ArrayList iDataSourceIDarrayList = new ArrayList();
			ArrayList sTableName = new ArrayList();
			ArrayList sFieldNamearrayList = new ArrayList();
			ArrayList iReadFlagArrayList = new ArrayList();
			ArrayList iAddFlagArrayList = new ArrayList();
			ArrayList iUpdateFlagArrayList = new ArrayList();
			ArrayList iDeleteFlagArrayList = new ArrayList();

				int iDataSourceID = -1;
				string sTable = "";
				string sFieldName = "";
				int iReadFlag = -1;
				int iAddFlag = -1;
				int iUpdateFlag = -1;
				int iDeleteFlag = -1;


			// The ORDER BY fixes which row gets which index.
			// displayAssignSpecificDataSourcePermissionsToRoleForm runs the same query in the same
			// order and looks up the posted index in its own lists. The two queries must stay
			// identical, or a different permission is edited.
			sQuery = "select * from DataSourcePermissions where RoleID = " + 
				 sqlIntegerValue(sRoleID) +
				 " order by DataSourceID, TableName, FieldName";
			myReader = SubmitSqlExecuteReader(sQuery,
							     true,
							     userHash);
			// Copy the data from the tables to arraylists so 
			// we don't need to worry about cursors.
			if ((null != myReader) && myReader.Read())
			{
				// Read() was already called once in the condition, so the loop handles the current
				// row first and fetches the next one at the end. It stops when Read() returns
				// false.
				bool bContinue = true;

				while (bContinue)
				{
					iDataSourceID = (int)myReader["DataSourceID"];
					sTable =  (string)myReader["TableName"];
					if (null != sTable)
						sTable = sTable.Trim();
					else
						sTable = "";
					sFieldName =  (string)myReader["FieldName"];
					if (null != sFieldName)
						sFieldName = sFieldName.Trim();
					else
						sFieldName = "";
					// The flag columns are unboxed as short, so they must come back as smallint; a
					// DBNull or an int column throws InvalidCastException. The values are widened
					// to int before being boxed into the lists, which is why they are later
					// unboxed as int.
					iReadFlag =  (short)myReader["ReadFlag"];
					iAddFlag =  (short)myReader["AddFlag"];
					iUpdateFlag =  (short)myReader["UpdateFlag"];
					iDeleteFlag =  (short)myReader["DeleteFlag"];
					iDataSourceIDarrayList.Add(iDataSourceID);
					sTableName.Add(sTable);
					sFieldNamearrayList.Add(sFieldName);
					iReadFlagArrayList.Add(iReadFlag);
					iAddFlagArrayList.Add(iAddFlag);
					iUpdateFlagArrayList.Add(iUpdateFlag);
					iDeleteFlagArrayList.Add(iDeleteFlag);
					bContinue = myReader.Read();
				}
			}
                        // The reader is closed whenever one was returned, including when it had no
                        // rows.
                        if (null != myReader)
                        {
                                myReader.Close();
                        }


			// Each stored permission becomes one table row: a radio button whose value is the
			// row's index, followed by a description.
			for (int i = 0; i < iDataSourceIDarrayList.Count; i++)
			{
				iDataSourceID = (int)iDataSourceIDarrayList[i];
				sTable = (string)sTableName[i];  
				sFieldName = (string)sFieldNamearrayList[i];  
				iReadFlag = (int)iReadFlagArrayList[i];
				iAddFlag = (int)iAddFlagArrayList[i];
				iUpdateFlag = (int)iUpdateFlagArrayList[i];
				iDeleteFlag = (int)iDeleteFlagArrayList[i];
				// Display each permission with a radio button so it can be chosen 
				// for reassignment
				BeginHtmlTableRow(responseBodyArrayList);
			  	BeginHtmlTableCell(responseBodyArrayList,
						   2,
						   3,
						   "", // No width
						   null); // cellHashArr
				// All existing entries start unchecked; the new-permission choice further down is
				// the one checked by default.
				AppendHtmlRadioButton("PermissionIndex",
					  	      i.ToString(),
					  	      false,
					  	      "",
					  	      responseBodyArrayList);

			  	ConcludeHtmlTableCell(responseBodyArrayList);
			  	BeginHtmlTableCell(responseBodyArrayList,
						   2,
						   1,
						   "", // No width
						   null); // cellHashArr
				// One title lookup is made per permission row, so a role with many permissions
				// triggers as many calls.
				string sDataSourceTitle =
					GetDataSourceTitle(iDataSourceID,
							   userHash,
							   responseBodyArrayList);
				sMessage = ConvertHtmlHexCodesToChars(sDataSourceTitle,false) + "<br>";
                                AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       sMessage,
                                       false,
                                       responseBodyArrayList);
				// A blank table or field name is left out, so a permission without one shows only
				// the remaining lines.
				if (sTable.Length > 0)
				{
					sMessage = "TableName: " +
						ConvertHtmlHexCodesToChars(sTable,false) + "<br>";
                                	AppendHtmlText("",
                                      		 c.SCREENTEXTCOLOR,
                                       		userHash,
                                       		sMessage,
                                       		false,
                                       		responseBodyArrayList);
                                }
				if (sFieldName.Length > 0)
				{
					sMessage = "FieldName: " +
						ConvertHtmlHexCodesToChars(sFieldName,false) + "<br>";
                                	AppendHtmlText("",
                                      		 c.SCREENTEXTCOLOR,
                                       		userHash,
                                       		sMessage,
                                       		false,
                                       		responseBodyArrayList);
                                }
                                // Only a stored 1 shows Yes; any other value shows No. Flags of 1,
                                // 0, 1, 0 give "Read=Yes; Add=No; Update=Yes; Delete=No".
                                sMessage = "Read=";
                                if (1 == iReadFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                sMessage += "; Add=";
                                if (1 == iAddFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                sMessage += "; Update=";
                                if (1 == iUpdateFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                sMessage += "; Delete=";
                                if (1 == iDeleteFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                AppendHtmlText("",
                                      		 c.SCREENTEXTCOLOR,
                                       		userHash,
                                       		sMessage,
                                       		false,
                                       		responseBodyArrayList);
				
			  	ConcludeHtmlTableCell(responseBodyArrayList);
                  		ConcludeHtmlTableRow(responseBodyArrayList);			

			}

			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
					   2,
					   3,
					   "", // No width
					   null); // cellHashArr
			// The -1 choice is checked by default, so submitting without picking another row posts
			// -1. The next form treats -1 as creating a new permission.
			AppendHtmlRadioButton("PermissionIndex",
					  "-1",
					  true,
					  "",
					  responseBodyArrayList);

			  	ConcludeHtmlTableCell(responseBodyArrayList);
			  	BeginHtmlTableCell(responseBodyArrayList,
						   2,
						   1,
						   "", // No width
						   null); // cellHashArr

                                AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       "Create a new permission",
                                       false,
                                       responseBodyArrayList);

			  	ConcludeHtmlTableCell(responseBodyArrayList);
                  		ConcludeHtmlTableRow(responseBodyArrayList);			

		  	ConcludeHtmlTable(responseBodyArrayList,true);

                  	AppendHtmlNewParagraph(responseBodyArrayList);

                        AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "To set the permissions, click the Permissions button.",
				       true,
				       responseBodyArrayList);

			AppendHtmlSubmitButton("Permissions",
					       false,
					       responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   
			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   
			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);

		}
		// End of displayAssignDataSourcePermissionsToRoleForm() *************************			

		public void displayAssignSpecificDataSourcePermissionsToRoleForm(Hashtable userHash,
									ArrayList responseBodyArrayList)
		{
			// RoleID and PermissionIndex both come from the previous form; if either is missing,
			// the method stops here with feedback.
			HttpRequest myRequest = (HttpRequest)userHash["HttpRequest"];
			string sRoleID = myRequest["RoleID"];
			// sPermissionIndex indicates whether the permission set is a new one,
			// or the i row in the arraylists, which is sPermissionIndex converted to an int
			string sPermissionIndex = myRequest["PermissionIndex"];


			bool bMissingData = false;

			if ((null == sRoleID) || (0 == sRoleID.Length) ||
			     (null == sPermissionIndex) || (0 == sPermissionIndex.Length))
			{
				bMissingData = true;
			}

			if (bMissingData)
			{
				AppendHtmlTotalFeedbackMessage("Assign Data Source Permissions",
						               "You left a field blank on the Assign Data Source Permissions page.",
						               "The permissions were not modified.",
							       "",
							       "",
						               userHash,
						               responseBodyArrayList);

				return;
			}
			// Get the role title 
			string sTitle = "";
			
			// Pull the role title from the database.
			string sQuery = "Select title from RolesIndex where RoleID = " + sqlIntegerValue(sRoleID);
                        SqlDataReader myReader = SubmitSqlExecuteReader(sQuery,true,userHash);
                        if (null != myReader)
                        {
                                if (myReader.Read())
                                {
                                        sTitle =  (string)myReader["Title"];
                                        if (null != sTitle)
                                                sTitle = sTitle.Trim();
                                        else
                                                sTitle = "";
                                }
                                myReader.Close();
                        }

                        AppendHtmlHeading("Assign Data Source Permissions to a Role",
                                          true,   // Keep but not display title
                                          false, // Reserve some space to display the compass
                                          2,
                                          userHash,
                                          responseBodyArrayList);

                        string sColCellPadding = (string)userHash["ColCellPadding"];
                        int iColCellPadding = 0;
                        if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
                                iColCellPadding = Int32.Parse(sColCellPadding);
                        BeginHtmlGenericFieldFrame(true,"",7,
				   userHash,
				   responseBodyArrayList);
                        // The form posts to the assignSpecificDataSourcePermissionsToRole keyword.
                        // Its fields are DataSourceID, TableName, FieldName, the four Yes/No radio
                        // groups and the hidden RoleID, which are the values
                        // AssignDataSourcePermissionsToRole reads.
                        BeginHtmlForm("post", true, 
			      "http://" + c.sMyIPAddress + 
				      "/Default.aspx?assignSpecificDataSourcePermissionsToRole",
			      responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "You chose to assign data source permissions to the role named",
				       true,
				       responseBodyArrayList);

                        string sMessage = ConvertHtmlHexCodesToChars(sTitle,false) + ".";
                        AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       sMessage,
                                       true,
                                       responseBodyArrayList);
                        AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       "Set the permissions in the fields below.",
                                       true,
                                       responseBodyArrayList);
			
                        AppendHtmlField(null,  // Pass null to hide the form from the user
                                        3,
                                        "RoleID",
					sRoleID,
                                        0,0,// ReservedSpace0, ReservedSpace1
                                        true, // this method has a new 'true' parameter at the end,
                                        responseBodyArrayList);

			// These lists are rebuilt with exactly the query of the previous form, so
			// PermissionIndex, an index into that form's lists, points at the same permission
			// here.
			ArrayList iDataSourceIDarrayList = new ArrayList();
			ArrayList sTableName = new ArrayList();
			ArrayList sFieldNamearrayList = new ArrayList();
			ArrayList iReadFlagArrayList = new ArrayList();
			ArrayList iAddFlagArrayList = new ArrayList();
			ArrayList iUpdateFlagArrayList = new ArrayList();
			ArrayList iDeleteFlagArrayList = new ArrayList();

				int iDataSourceID = -1;
				string sTable = "";
				string sFieldName = "";
				int iReadFlag = -1;
				int iAddFlag = -1;
				int iUpdateFlag = -1;
				int iDeleteFlag = -1;


			sQuery = "select * from DataSourcePermissions where RoleID = " + 
				 sqlIntegerValue(sRoleID) +
				 " order by DataSourceID, TableName, FieldName";
			myReader = SubmitSqlExecuteReader(sQuery,
							     true,
							     userHash);
			// Copy the data from the tables to arraylists so 
			// we don't need to worry about cursors.
			if ((null != myReader) && myReader.Read())
			{
				bool bContinue = true;

				while (bContinue)
				{
					iDataSourceID = (int)myReader["DataSourceID"];
					sTable =  (string)myReader["TableName"];
					if (null != sTable)
						sTable = sTable.Trim();
					else
						sTable = "";
					sFieldName =  (string)myReader["FieldName"];
					if (null != sFieldName)
						sFieldName = sFieldName.Trim();
					else
						sFieldName = "";
					iReadFlag =  (short)myReader["ReadFlag"];
					iAddFlag =  (short)myReader["AddFlag"];
					iUpdateFlag =  (short)myReader["UpdateFlag"];
					iDeleteFlag =  (short)myReader["DeleteFlag"];
					iDataSourceIDarrayList.Add(iDataSourceID);
					sTableName.Add(sTable);
					sFieldNamearrayList.Add(sFieldName);
					iReadFlagArrayList.Add(iReadFlag);
					iAddFlagArrayList.Add(iAddFlag);
					iUpdateFlagArrayList.Add(iUpdateFlag);
					iDeleteFlagArrayList.Add(iDeleteFlag);
					bContinue = myReader.Read();
				}
			}
                        if (null != myReader)
                        {
                                myReader.Close();
                        }
                        // Are we adding a new permission or editing an existing one?
                        int iPermissionIndex = System.Convert.ToInt32(sPermissionIndex);
                        
                        // These are the defaults for a new permission (index -1): blank table and
                        // field and all four flags 0, so every No button starts checked.
                        // iDataSourceID is not reset, so for a new permission it still holds the
                        // DataSourceID of the last row read above, or -1 when the role has none.
                        // The data source menu preselects that value.
                        sTable = "";
			sFieldName = "";
			iReadFlag = 0;
			iAddFlag = 0;
			iUpdateFlag = 0;
			iDeleteFlag = 0;
                         // Any index other than -1 is used directly. If the role's permissions
                         // shrank between the two pages, the ArrayList indexer throws
                         // ArgumentOutOfRangeException. A non-numeric PermissionIndex has already
                         // thrown FormatException in Convert.ToInt32.
                         if (iPermissionIndex != -1) // Editing an existing permission, so collect the current data for it
                         {
				iDataSourceID = (int)iDataSourceIDarrayList[iPermissionIndex];
				GetDataSourceTitle(iDataSourceID,
							   userHash,
							   responseBodyArrayList);
                        	sTable =  (string)sTableName[iPermissionIndex];
				sFieldName = (string)sFieldNamearrayList[iPermissionIndex];
				iReadFlag = (int)iReadFlagArrayList[iPermissionIndex];
				iAddFlag = (int)iAddFlagArrayList[iPermissionIndex];
				iUpdateFlag = (int)iUpdateFlagArrayList[iPermissionIndex];
				iDeleteFlag = (int)iDeleteFlagArrayList[iPermissionIndex];
                         }

			// Get the whole list of possible datasources to put in a menu
			ArrayList iDSIDarrayList = new ArrayList();
			// Every data source is listed in Title order; their titles are then fetched one at a
			// time through GetDataSourceTitle.
			sQuery = "select DataSourceID from DataSources order by Title";
			myReader = SubmitSqlExecuteReader(sQuery,
							     true,
							     userHash);
			// Copy the data to an arraylist so 
			// we don't need to worry about cursors.
			if (myReader.Read())
			{
				bool bContinue = true;

				while (bContinue)
				{
					iDSIDarrayList.Add((int)myReader["DataSourceID"]);
					bContinue = myReader.Read();
				}
			}
                        if (null != myReader)
                        {
                                myReader.Close();
                        }
			string sFillColor1 = (string)userHash["FillColor1"];
		  	BeginHtmlSizedTable(true,
					    1, // sMenuButtonBorder,
					    0, // iColCellSpacing,
					    iColCellPadding,
					    0, // iTableWidth,
					    "", // sBackgroundImage
					    sFillColor1, // sBackgroundColor,
					    responseBodyArrayList);
			// Datasource
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Data Source",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			// The menu is built option by option, so each label can come from GetDataSourceTitle
			// and options with empty titles can be skipped.
			BeginHtmlDropdownMenu("DataSourceID",
					      1,
					      responseBodyArrayList);
			for (int i = 0; i < iDSIDarrayList.Count; i++)
			{
				int iDSID = (int)iDSIDarrayList[i];		
				string sDataSourceTitle =
					GetDataSourceTitle(iDSID,
							   userHash,
							   responseBodyArrayList);
				if (sDataSourceTitle.Length > 0) // not optional ones like OUTPUT
				{
					bool bSel = false;
					// The option whose ID equals iDataSourceID is marked selected. When editing,
					// that is the existing permission's data source; for a new permission it is
					// the leftover value described above.
					if (iDSID == iDataSourceID) 
					{
						bSel = true;
					}
					AppendHtmlDropdownMenu(iDSID.ToString(),
						       	       ConvertHtmlHexCodesToChars(sDataSourceTitle,false),
						       	       bSel,
						       	       responseBodyArrayList);
                                }
			}

			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);			

			// Table Name	
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Data Table (if any)",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			// The field is prefilled with the stored table name when editing and is empty for a
			// new permission. If it is left empty, AssignDataSourcePermissionsToRole deletes every
			// permission of this role on the chosen data source before inserting.
			AppendHtmlField("",
					1,
					"TableName",
					sTable,
					40,
					252,
					true, // Don't write it to the file, only add to Arraylist
					responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);

			// FieldName	
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Data Field (if any)",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			// A field name narrows the replacement delete only when a table name is also given; a
			// field entered with an empty table is still stored by the insert.
			AppendHtmlField("",
					1,
					"FieldName",
					sFieldName,
					40,
					252,
					true, // Don't write it to the file, only add to Arraylist
					responseBodyArrayList);

		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);

			// Read Permission	
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Read Permission",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			// Each flag is a Yes/No radio pair. Yes starts checked exactly when the stored flag is
			// 1, and No otherwise, so one button of each pair always starts checked.
			bool bChecked = false;
			if (1 == iReadFlag) // true
                        {
				bChecked = true;
                        }
			AppendHtmlRadioButton("ReadFlag",
						"Yes",
						bChecked,
						"Yes",
						responseBodyArrayList);
			bChecked = true;
			if (1 == iReadFlag) // true
                        {
                                bChecked = false;
                        }
			AppendHtmlRadioButton("ReadFlag",
						"No",
						bChecked,
						"No",
						responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);

			// Add Permission	
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Add Permission",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			bChecked = false;
			if (1 == iAddFlag) // true
                        {
				bChecked = true;
                        }
			AppendHtmlRadioButton("AddFlag",
						"Yes",
						bChecked,
						"Yes",
						responseBodyArrayList);
			bChecked = true;
			if (1 == iAddFlag) // true
                        {
                                bChecked = false;
                        }
			AppendHtmlRadioButton("AddFlag",
						"No",
						bChecked,
						"No",
						responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);

			// Update Permission	
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Update Permission",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			bChecked = false;
			if (1 == iUpdateFlag) // true
                        {
				bChecked = true;
                        }
			AppendHtmlRadioButton("UpdateFlag",
						"Yes",
						bChecked,
						"Yes",
						responseBodyArrayList);
			bChecked = true;
			if (1 == iUpdateFlag) // true
                        {
                                bChecked = false;
                        }
			AppendHtmlRadioButton("UpdateFlag",
						"No",
						bChecked,
						"No",
						responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);

			// Delete Permission	
			BeginHtmlTableRow(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
				   2,
				   3,
				   "", // No width
				   null); // cellHashArr
		  	AppendHtmlText("",
			       c.SCREENTEXTCOLOR,
			       userHash,
			       "Delete Permission",
			       false,
			       responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
		  	BeginHtmlTableCell(responseBodyArrayList,
			   	2,
			   	1,
			   	"", // No width
			   	null); // cellHashArr
			bChecked = false;
			if (1 == iDeleteFlag) // true
                        {
				bChecked = true;
                        }
			AppendHtmlRadioButton("DeleteFlag",
						"Yes",
						bChecked,
						"Yes",
						responseBodyArrayList);
			bChecked = true;
			if (1 == iDeleteFlag) // true
                        {
                                bChecked = false;
                        }
			AppendHtmlRadioButton("DeleteFlag",
						"No",
						bChecked,
						"No",
						responseBodyArrayList);
		  	ConcludeHtmlTableCell(responseBodyArrayList);
                  	ConcludeHtmlTableRow(responseBodyArrayList);
		  	ConcludeHtmlTable(responseBodyArrayList,true);

                  	AppendHtmlNewParagraph(responseBodyArrayList);

                        AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "To set the permissions, click the Permissions button.",
				       true,
				       responseBodyArrayList);

			AppendHtmlSubmitButton("Permissions",
					       false,
					       responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);
			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   
			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   
			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);

		}

		// End of displayAssignSpecificDataSourcePermissionsToRoleForm() *************************		

		public void AssignDataSourcePermissionsToRole(Hashtable userHash,
					     		ArrayList responseBodyArrayList)
		{

			// All eight values are read without a missing-data check, and TableName, FieldName and
			// the four flags are dereferenced below. The method therefore relies on a post like
			// the one from displayAssignSpecificDataSourcePermissionsToRoleForm, which supplies
			// all of them.
			HttpRequest myRequest =	(HttpRequest)userHash["HttpRequest"];
			string sRoleID = myRequest["RoleID"];
			string sDataSourceID = myRequest["DataSourceID"];
			string sTableName = myRequest["TableName"];
			string sFieldName = myRequest["FieldName"];
			string sReadFlag = myRequest["ReadFlag"];
			string sAddFlag = myRequest["AddFlag"];
			string sUpdateFlag = myRequest["UpdateFlag"];
			string sDeleteFlag = myRequest["DeleteFlag"];


			// A permission is replaced by deleting matching rows and inserting one. The delete
			// always matches DataSourceID and RoleID, narrows by TableName when one is given, and
			// by FieldName only when a table is given too. For table Orders and field Total only
			// that row goes; for Orders alone every Orders row of the pair goes; with no table
			// every row of the pair goes.
			string sQuery = "delete from DataSourcePermissions where " +
					" DataSourceID = " + sqlIntegerValue(sDataSourceID) + " and" +
					" RoleID = " + sqlIntegerValue(sRoleID) ;
			// Do not delete every permission in a table for this data source -- the FieldName
			// must also match if it's not blank.
			if (sTableName.Length > 0)
			{
				sQuery = sQuery + " and TableName = '" + sqlTextValue(sTableName) + "'";
				if (sFieldName.Length > 0)
				{
				 	sQuery = sQuery + " and FieldName = '" + sqlTextValue(sFieldName) +"'";
				}
			}
			// The delete's row count is not checked; zero rows simply means this is a new
			// permission.
			SubmitSQLExecuteNonQuery(sQuery,
						 userHash);

                        // Any posted value other than "Yes", including "No", stores 0.
                        int iReadFlag = 0;
                        if (sReadFlag.Equals("Yes")) iReadFlag = 1;
                        int iAddFlag = 0;
                        if (sAddFlag.Equals("Yes")) iAddFlag = 1;
                        int iUpdateFlag = 0;
                        if (sUpdateFlag.Equals("Yes")) iUpdateFlag = 1;
                        int iDeleteFlag = 0;
                        if (sDeleteFlag.Equals("Yes")) iDeleteFlag = 1;

			// Add the permission as an additional record rather than an update 
			// because permissions always allow more access than 
			// no permissions, and no permissions can be implied by having no
			// records at all in the table for that DataSourceID-RoleID pair.

                        sQuery =

                                        "insert into DataSourcePermissions values ("  +

                                        sqlIntegerValue(sDataSourceID) + ", " +
                                        sqlIntegerValue(sRoleID) + ", " +
                                        "'" + sqlTextValue(sTableName) + "', " +
                                        "'" + sqlTextValue(sFieldName) + "', " +
                                        iReadFlag + ", " +
                               		iAddFlag + ", " +
					iUpdateFlag + ", " +
					iDeleteFlag + ")";

				// The page below is appended without looking at the insert's row count.
				SubmitSQLExecuteNonQuery(sQuery,
			 			 userHash);

			AppendHtmlHeading("Permissions Assigned",

					  true,   // Keep but not display title

					  false, // Reserve some space to display the compass

					  2,

					  userHash,

					  responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

		  	AppendHtmlText("",
			   	       c.SCREENTEXTCOLOR,
			   	       userHash,
			   	       "The data source permissions were assigned as you requested.",
			   	       true,
			   	       responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,

						      responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
		}

		// End of AssignDataSourcePermissionsToRole() *************************

		public void ListDatasourcePermissions(Hashtable userHash,
					    	ArrayList responseBodyArrayList)
		{
			// Lists every permission of every role in one table, one row per DataSourcePermissions
			// record.
			AppendHtmlHeading("Data Source Permissions",
					  true,   // Keep but not display title
					  false, // Reserve some space to display the compass
					  2,
					  userHash,
					  responseBodyArrayList);

			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((null != sColCellPadding) && (0 != sColCellPadding.CompareTo("")))
				iColCellPadding = Int32.Parse(sColCellPadding);

			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

			string sFillColor1 = (string)userHash["FillColor1"];

		  	BeginHtmlSizedTable(true,

					    1, // sMenuButtonBorder,

					    0, // iColCellSpacing,

					    iColCellPadding,

					    0, // iTableWidth,

					    "", // sBackgroundImage

					    sFillColor1, // sBackgroundColor,

					    responseBodyArrayList);

			// These are eight parallel lists, laid out as in the role forms plus RoleID; entry i
			// of each describes one record.
			ArrayList iDataSourceIDarrayList = new ArrayList();
			ArrayList iRoleIDarrayList = new ArrayList();
			ArrayList sTableName = new ArrayList();
			ArrayList sFieldNamearrayList = new ArrayList();
			ArrayList iReadFlagArrayList = new ArrayList();
			ArrayList iAddFlagArrayList = new ArrayList();
			ArrayList iUpdateFlagArrayList = new ArrayList();
			ArrayList iDeleteFlagArrayList = new ArrayList();

				int iDataSourceID = -1;
				int iRoleID = -1;
				string sTable = "";
				string sFieldName = "";
				int iReadFlag = -1;
				int iAddFlag = -1;
				int iUpdateFlag = -1;
				int iDeleteFlag = -1;
				// Get all the permissions
				string sQuery = "select * from DataSourcePermissions order by DataSourceID, RoleID, TableName, FieldName";
				// The order is data source, then role, table and field, so all permissions of one
				// data source appear together.
				SqlDataReader myReader = SubmitSqlExecuteReader(sQuery,
								     true,
								     userHash);
				// Copy the data from the tables to arraylists so 
				// we don't need to worry about cursors.
				if ((null != myReader) && myReader.Read())
				{
					bool bContinue = true;

					while (bContinue)
					{
						// The same unboxing rules apply as in the role form: int for the IDs and
						// short for the flags.
						iDataSourceID = (int)myReader["DataSourceID"];
						iRoleID = (int)myReader["RoleID"];
						sTable =  (string)myReader["TableName"];
						if (null != sTable)
							sTable = sTable.Trim();
						else
							sTable = "";
						sFieldName =  (string)myReader["FieldName"];
						if (null != sFieldName)
							sFieldName = sFieldName.Trim();
						else
							sFieldName = "";
						iReadFlag =  (short)myReader["ReadFlag"];
						iAddFlag =  (short)myReader["AddFlag"];
						iUpdateFlag =  (short)myReader["UpdateFlag"];
						iDeleteFlag =  (short)myReader["DeleteFlag"];
						iDataSourceIDarrayList.Add(iDataSourceID);
						iRoleIDarrayList.Add(iRoleID);
						sTableName.Add(sTable);
						sFieldNamearrayList.Add(sFieldName);
						iReadFlagArrayList.Add(iReadFlag);
						iAddFlagArrayList.Add(iAddFlag);
						iUpdateFlagArrayList.Add(iUpdateFlag);
						iDeleteFlagArrayList.Add(iDeleteFlag);

						bContinue = myReader.Read();
					}
				}


                        if (null != myReader)
                        {
                                myReader.Close();
                        }

			// Rows are numbered from 1 on screen. Unlike the radio indices in the role form, these
			// numbers are never posted.
			for (int i = 0; i < iDataSourceIDarrayList.Count; i++)
			{
				iDataSourceID = (int)iDataSourceIDarrayList[i];
				iRoleID = (int)iRoleIDarrayList[i];
				sTable = (string)sTableName[i];  
				sFieldName = (string)sFieldNamearrayList[i];  
				iReadFlag = (int)iReadFlagArrayList[i];						
				iAddFlag = (int)iAddFlagArrayList[i];						
				iUpdateFlag = (int)iUpdateFlagArrayList[i];
				iDeleteFlag = (int)iDeleteFlagArrayList[i];

				BeginHtmlTableRow(responseBodyArrayList);

			  	BeginHtmlTableCell(responseBodyArrayList,
					   2,
					   3,
					   "", // No width
					   null); // cellHashArr
			  	AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       (i+1).ToString(),
				       false,
				       responseBodyArrayList);

			  	ConcludeHtmlTableCell(responseBodyArrayList);

			  	BeginHtmlTableCell(responseBodyArrayList,
					   2,
					   1,
					   "", // No width
					   null); // cellHashArr
				string sDataSourceTitle =
					GetDataSourceTitle(iDataSourceID,
							   userHash,
							   responseBodyArrayList);
				string sMessage = ConvertHtmlHexCodesToChars(sDataSourceTitle,false) + "<br>";
                                AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       sMessage,
                                       false,
                                       responseBodyArrayList);
				if (sTable.Length > 0)
				{
					sMessage = "TableName: " +
						ConvertHtmlHexCodesToChars(sTable,false) + "<br>";
                                	AppendHtmlText("",
                                      		 c.SCREENTEXTCOLOR,
                                       		userHash,
                                       		sMessage,
                                       		false,
                                       		responseBodyArrayList);
                                }
				if (sFieldName.Length > 0)
				{
					sMessage = "FieldName: " +
						ConvertHtmlHexCodesToChars(sFieldName,false) + "<br>";
                                	AppendHtmlText("",
                                      		 c.SCREENTEXTCOLOR,
                                       		userHash,
                                       		sMessage,
                                       		false,
                                       		responseBodyArrayList);
                                }
				// One role title lookup and one data source title lookup are made per record.
				string sRoleTitle =
					GetRoleTitle(iRoleID,
							   userHash,
							   responseBodyArrayList);
				sMessage = "Role: " +
					ConvertHtmlHexCodesToChars(sRoleTitle,false) + "<br>";
                                AppendHtmlText("",
                                       c.SCREENTEXTCOLOR,
                                       userHash,
                                       sMessage,
                                       false,
                                       responseBodyArrayList);

                                sMessage = "Read=";
                                if (1 == iReadFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                sMessage += "; Add=";
                                if (1 == iAddFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                sMessage += "; Update=";
                                if (1 == iUpdateFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                sMessage += "; Delete=";
                                if (1 == iDeleteFlag)
                                	sMessage += "Yes";
                                else
                                	sMessage += "No";
                                AppendHtmlText("",
                                      		 c.SCREENTEXTCOLOR,
                                       		userHash,
                                       		sMessage,
                                       		false,
                                       		responseBodyArrayList);
			  	ConcludeHtmlTableCell(responseBodyArrayList);

                  		ConcludeHtmlTableRow(responseBodyArrayList);
			}
                  	ConcludeHtmlTable(responseBodyArrayList,true);
                  	AppendHtmlNewParagraph(responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",
						   7,
						   userHash,
				  		   responseBodyArrayList);

			AppendHtmlText("",
				       c.SCREENTEXTCOLOR,
				       userHash,
				       "Data Source Options",
				       true,
				       responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			displayDataSourcesGenericWhatToDoMenu(userHash,
							      responseBodyArrayList);

			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);   

			ConcludeHtmlGenericFieldFrame(true,
						      responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true,
							     userHash,
							     c.bCenteringDueToSidebar,
							     responseBodyArrayList);
                }
		// End of ListDatasourcePermissions() *****************




		// Collects the values submitted on a database item form, retrieves
		// the item's records, runs its queued SQL commands against their
		// data sources, and then redisplays the page the form came from.
		public void UpdateDatabaseViewer(int iPurpose,
						 Hashtable userHash,
					    	 ArrayList responseBodyArrayList)
		{
			// Level later decides whether retrieval errors appear on the page. Unboxing throws if
			// userHash has no Level entry.
			int iLevel = (int)userHash["Level"];

			string sError = "";

			string sKey = "";

			string sSQL = "";

			DataSet myDataSetForSerf = null;

			HttpRequest myRequest = 
				(HttpRequest)userHash["HttpRequest"];

			// Only ItemID is checked. Purpose is later compared with Equals, so the post is
			// expected to include it too. Var1 supplies the default page position.
			string sItemID = myRequest["ItemID"];

			string sPurpose = myRequest["Purpose"];

			string sITNvar1 = myRequest["Var1"];

			if ((null == sItemID) || (0 == sItemID.Length))
			{
				AppendHtmlTotalFeedbackMessage("Incomplete Database View",

							       "The view did not occur because you left a field blank",

							       "on the form. Please click your browser's Back button",

							       "and make sure all the fields are filled in.",
							       "",
							       userHash,

							       responseBodyArrayList);

				// This early exit also calls ConcludeHtmlFileAndCreateHeaders before returning;
				// the matching check in ProcessSearchForm does not.
				ConcludeHtmlFileAndCreateHeaders(true,

								 userHash,

								 responseBodyArrayList);
				return;
			}

			// Target of the pressed button and the branch variables that go with it
			string sButtonTarget = "";
			// sButtonTarget and sButtonBranchVariables are captured in the second pass when the
			// pressed button's element is reached. They decide where the method goes at the end.
			string sButtonBranchVariables = "";

			// Branch variables built from the submitted values
			string sBranchVariableString = "";

			// Name of the pressed button
			string sPressedButton = "";

			// The syllabus counter is passed on when a syllabus position or an item is
			// redisplayed.
			int iSyllabusCounter = (int)userHash["Syllabus"];

			// Details of the current user, which can appear in the SQL commands
			int iSU_ID = (int)userHash["ID"];
			string sSerfUserFirstName = "";
			string sSerfUserLastName = "";
			string sSerfUserEmail = "";
			string sSerfUserSerfName = "";
			string sSerfUserPassword = "";

			// The current user's row supplies the values for the SerfUserID, SerfFirstName,
			// SerfLastName, SerfEmail, SerfUserName and SerfPassword tokens in the item's SQL. If
			// no row is found, the five strings stay empty.
			sSQL = "Select * from users where UserID = " + iSU_ID;

                        SqlDataReader myReader = SubmitSqlExecuteReader(sSQL,true,userHash);
                        if (null != myReader)
                        {
                                if (myReader.Read())
                                {
					sSerfUserSerfName =  (string)myReader["SerfName"];
                                        sSerfUserFirstName =  (string)myReader["FirstName"];
                                        sSerfUserLastName =  (string)myReader["LastName"];
                                        // Email is read with as, so a DBNull email gives null. The
                                        // other columns use direct casts and throw
                                        // InvalidCastException on DBNull.
                                        sSerfUserEmail =  myReader["Email"] as string;
                                        sSerfUserPassword =  (string)myReader["Password"];
                                }
                                myReader.Close();
                        }

			// This is the sequencer state shared by both passes. iSequenceLength is the number of
			// iterations and iSequenceOriginIndex the element index of the sequence start.
			// iSequenceCounter is the 1-based sequence number within the item, iSequenceIteration
			// the 1-based current pass, and iRecordIndex that pass's record. iFirstRecord is the
			// record where the sequence began, and iRecordCount the row count of the first
			// retrieved table.
			int iRecordIndex = 0;
			int iSequenceLength = 0;
			int iSequenceOriginIndex = -1;
			int iSequenceCounter = 0;
			int iSequenceIteration = 0;
			int iFirstRecord = 0;
			int iRecordCount = 0;
			bool bInSequence = false;

			// The six lists are parallel: entry i describes element i of the item.
			// elementKeywordArraylist holds each element's number, which is the data source ID for
			// retrieve and queue elements and the default length for a sequence start.
			ArrayList elementArraylist = new ArrayList();
			ArrayList elementTextArraylist = new ArrayList();
			ArrayList elementPositionArraylist = new ArrayList();
			ArrayList elementKeywordArraylist = new ArrayList();
			ArrayList elementVarTextArraylist = new ArrayList();
			ArrayList elementInfoArraylist = new ArrayList();
			// The same Item instance fills the lists below and, for the item-edit purpose,
			// redisplays the item at the end.
			Item myItem = new Item();

			// Collect the item's elements without displaying anything
			myItem.collectItemEntriesIntoArrayLists(sItemID,
					elementArraylist,
					elementTextArraylist,
					elementPositionArraylist,
					elementKeywordArraylist,
					elementVarTextArraylist,
					elementInfoArraylist,
					userHash,
					responseBodyArrayList);

			// Default to a position past the last element; the pressed
			// button overrides it below.
			int iSpecialKeywordsPosition = elementArraylist.Count + 1;

			// Find the button that was pressed.  Its name is a combo string
			// such as DBbutton4.1.2.0, where the number after DBbutton gives
			// its position in the item.
			for (int io = 0; io < myRequest.Form.Count; io++)
			{
				// Every posted key is examined. A later DBbutton key overwrites an earlier one, so
				// with several DBbutton keys the last in the form collection wins.
				sKey = myRequest.Form.GetKey(io);

				if (sKey.StartsWith("DBbutton"))
				{
					// The first combo value is the button name itself, such as DBbutton4.1.2.0.
					string sBranchKeywordComboValue =
						GetValueFromDoubleTildeComboValue(sKey,1);

					int iPeriodPosition =
						sBranchKeywordComboValue.IndexOf(".");

					if (-1 == iPeriodPosition)
					{
						iSpecialKeywordsPosition =
							System.Convert.ToInt16(sBranchKeywordComboValue.Substring(8));
					}
					else
					{
						iSpecialKeywordsPosition =
							System.Convert.ToInt16(sBranchKeywordComboValue.Substring(8,iPeriodPosition-8));
					}

					// The full combo value is kept so that buttons inside a sequence can be
					// matched by position, sequence, pass and record in the second pass.
					sPressedButton = sBranchKeywordComboValue;

					// Whatever follows the combo value plus five further characters becomes the
					// branch variable string; for a 15-character combo value it starts at index
					// 20. A key no longer than that leaves the string empty.
					if (sKey.Length > sBranchKeywordComboValue.Length + 5)
					{
						sBranchVariableString =
							sKey.Substring(sBranchKeywordComboValue.Length + 5);
					}
				}
			}

			// First pass: put the submitted field values into the branch variables
			if (sBranchVariableString.Length > 0)
			{
				// The first pass only fills submitted values into the branch variable string
				// carried by the pressed button; no SQL runs here.
				for (int i = 0; i < elementArraylist.Count; i++)
				{
					int iElementStructure = (int)elementArraylist[i];
					string sElementText = (string)elementTextArraylist[i];
					int iElementNumber = (int)elementKeywordArraylist[i];
					string sElementVarText = (string)elementVarTextArraylist[i];
					string sElementInfo = (string)elementInfoArraylist[i];

					if (iElementStructure == c.ELEMENT_DB_BEGIN_SEQUENCER)
					{
						// No data has been retrieved yet, so in this pass the sequence length is
						// the element's stored number rather than a table's row count.
						iSequenceLength = iElementNumber;
						if ((sElementVarText.Length > 0) &&
						    (false == sElementVarText.Equals("-1")))
						{
							int iOriginCounter = iSequenceCounter;
							iSequenceIteration = 1;
							bool bEmptyVariableNameFound = false;

							while (false == bEmptyVariableNameFound)
							{
								sKey = "DB_SEQUENCER_ORIGIN." + (iOriginCounter + 1) +
									"." + iSequenceIteration +
									"." + sItemID +
									"." + iElementStructure;

								if (null != myRequest.Form[sKey])
								{
									iOriginCounter++;
								}
								else
								{
									bEmptyVariableNameFound = true;
								}
							}
						}

						// A positive length starts a sequence. The counter is advanced, the pass
						// reset to 1, and the starting record taken from the posted key
						// DB_SEQUENCER_ORIGIN.<sequence>.1.<ItemID>.<structure>, or 0 if that key
						// is absent. With a posted 10, the passes use records 10, 11 and so on.
						if (iSequenceLength > 0)
						{
							iSequenceOriginIndex = i;
							iSequenceCounter++;
							iSequenceIteration = 1;
							iRecordIndex = 0;

							sKey = "DB_SEQUENCER_ORIGIN." + iSequenceCounter +
								"." + iSequenceIteration +
								"." + sItemID +
								"." + iElementStructure;

							if (null != myRequest.Form[sKey])
							{
								iRecordIndex = System.Convert.ToInt32(myRequest.Form[sKey]);
							}
							iFirstRecord = iRecordIndex;
							bInSequence = true;
						}
					}
					else if (iElementStructure == c.ELEMENT_DB_END_SEQUENCER)
					{
						// The end marker advances pass and record together. With length 3 the body
						// runs for passes 1, 2 and 3 on records r, r+1 and r+2. After the third
						// end marker the pass is 4, which exceeds 3, so the sequence is left.
						iSequenceIteration++;
						iRecordIndex++;

						// Jump back to the beginning of the sequence until
						// the last iteration is done
						if (iSequenceIteration <= iSequenceLength)
						{
							// Setting i to the start index makes the loop's i++ resume at the
							// element after the sequence start, so the start element itself does
							// not run again.
							i = iSequenceOriginIndex;
						}
						else
						{
							bInSequence = false;
						}
					}
					else if (iElementStructure == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
					{
						// Only the pressed button's element acts; the other navigation buttons
						// leave userHash alone.
						if (iSpecialKeywordsPosition == i)
						{
							// In this pass iRecordCount is still 0, so the cap below yields a
							// value that the second pass recomputes with the real count and then
							// overwrites.
							int iNewNextRecordMarker = iFirstRecord + iSequenceLength;

							// Prevent going past the end
							if (iNewNextRecordMarker > iRecordCount - iSequenceLength)
							{
								iNewNextRecordMarker = iRecordCount - iSequenceLength;
							}
							sKey = "DB_NEXT_RECORD." + sItemID + "." + iElementStructure;
							// Hashtable.Add throws ArgumentException on an existing key, so the
							// old entry is removed first; Remove on a missing key does nothing.
							// The key ends with the element structure, so the next, previous and
							// update buttons each keep their marker under a different key.
							userHash.Remove(sKey);
							userHash.Add(sKey,iNewNextRecordMarker);
						}
					}
					else if (iElementStructure == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
					{
						if (iSpecialKeywordsPosition == i)
						{
							// Stepping back one page is clamped at 0: a first record of 3 with
							// length 5 gives -2, which is stored as 0.
							int iNewPreviousRecordMarker = iFirstRecord - iSequenceLength;

							// Prevent going past the beginning
							if (iNewPreviousRecordMarker < 0)
							{
								iNewPreviousRecordMarker = 0;
							}
							sKey = "DB_NEXT_RECORD." + sItemID + "." + iElementStructure;
							userHash.Remove(sKey);
							userHash.Add(sKey,iNewPreviousRecordMarker);
						}
					}
					else if (iElementStructure == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
					{
						if (iSpecialKeywordsPosition == i)
						{
							// The update button keeps the page in place by storing the first
							// record, raised to 0 if it is negative.
							int iNewUpdateRecordMarker = iFirstRecord;
							if (iNewUpdateRecordMarker < 0)
							{
								iNewUpdateRecordMarker = 0;
							}
							sKey = "DB_NEXT_RECORD." + sItemID + "." + iElementStructure;
							userHash.Remove(sKey);
							userHash.Add(sKey,iNewUpdateRecordMarker);
						}
					}
					else if (iElementStructure == c.ELEMENT_DB_EDIT_FIELD)
					{
						// An edit field's branch name is <info>.<text>, e.g. Orders.Total, and its
						// value is posted under DB<i>. A missing value becomes an empty string.
						string sFieldName = sElementInfo + "." + sElementText;
						string sDBvariable = "DB" + i;
						string sValue = myRequest[sDBvariable];
						if (null == sValue)
						{
							sValue = "";
						}

						// Inside a sequence the field name also carries the iteration
						if (bInSequence)
						{
							string sSequenceVariable = sDBvariable +
								"." + iSequenceCounter +
								"." + iSequenceIteration +
								"." + iRecordIndex;
							string sSequenceValue = myRequest[sSequenceVariable];
							if (null != sSequenceValue)
							{
								sValue = sSequenceValue;
							}
						}
						// The text is encoded the way stored text is, then
						// ReplaceNullValuesIfFoundInBranchVariableString puts it into the branch
						// string under the field's name.
						sValue = ConvertCriticalCharsToHtmlHexCodes(sValue);
						sBranchVariableString =
							ReplaceNullValuesIfFoundInBranchVariableString(sBranchVariableString,
												      sValue,
												      sFieldName,
												      userHash,
												      responseBodyArrayList);
					}
					else if (iElementStructure == c.ELEMENT_DB_DISPLAY_MENU)
					{
						string sMenuColumn = GetValueFromDoubleTildeComboValue(sElementInfo,1);
						GetValueFromDoubleTildeComboValue(sElementInfo,3);
						// A menu's name is <text>.<var text>.<menu column>, where the column is
						// the first combo value of the element info. A menu that was not sent
						// gives the literal text null, which is not encoded.
						string sFieldName = sElementText + "." + sElementVarText + "." + sMenuColumn;
						string sDBvariable = "DB" + i;
						string sValue = myRequest[sDBvariable];
						if (null == sValue)
						{
							sValue = "null";
						}
						if (bInSequence)
						{
							string sSequenceVariable = sDBvariable +
								"." + iSequenceCounter +
								"." + iSequenceIteration +
								"." + iRecordIndex;
							string sSequenceValue = myRequest[sSequenceVariable];
							if (null != sSequenceValue)
							{
								sValue = sSequenceValue;
							}
						}
						sBranchVariableString =
							ReplaceNullValuesIfFoundInBranchVariableString(sBranchVariableString,
												      sValue,
												      sFieldName,
												      userHash,
												      responseBodyArrayList);
					}
					else if (iElementStructure == c.ELEMENT_DB_ENTRY_FIELD)
					{
						string sTableName = GetValueFromDoubleTildeComboValue(sElementInfo,1);
						GetValueFromDoubleTildeComboValue(sElementInfo,2);
						// An entry field is named by the table in its info's first combo value
						// plus its text. Unlike the edit field, a missing value is not replaced
						// with a default.
						string sFieldName = sTableName + "." + sElementText;
						string sDBvariable = "DB" + i;
						string sValue = myRequest[sDBvariable];
						if (bInSequence)
						{
							string sSequenceVariable = sDBvariable +
								"." + iSequenceCounter +
								"." + iSequenceIteration +
								"." + iRecordIndex;
							string sSequenceValue = myRequest[sSequenceVariable];
							if (null != sSequenceValue)
							{
								sValue = sSequenceValue;
							}
						}
						sValue = ConvertCriticalCharsToHtmlHexCodes(sValue);
						sBranchVariableString =
							ReplaceNullValuesIfFoundInBranchVariableString(sBranchVariableString,
												      sValue,
												      sFieldName,
												      userHash,
												      responseBodyArrayList);
					}
					else if ((iElementStructure == c.ELEMENT_DB_DATE_EDIT_FIELD) ||
						 (iElementStructure == c.ELEMENT_DB_DATE_ENTRY_FIELD))
					{
						string sFieldName = sElementInfo + "." + sElementText;
						string sDBvariable = "DB" + i;
						// Dates arrive as three fields: DB<i>Year, DB<i>Month and DB<i>Date. In a
						// sequence, the suffixed parts are used only when the bare sequence name
						// is itself posted.
						string sYear = myRequest[sDBvariable + "Year"];
						string sMonth = myRequest[sDBvariable + "Month"];
						string sDate = myRequest[sDBvariable + "Date"];
						if (bInSequence)
						{
							string sSequenceVariable = sDBvariable +
								"." + iSequenceCounter +
								"." + iSequenceIteration +
								"." + iRecordIndex;
							if (null != myRequest[sSequenceVariable])
							{
								sYear = myRequest[sSequenceVariable + "Year"];
								sMonth = myRequest[sSequenceVariable + "Month"];
								sDate = myRequest[sSequenceVariable + "Date"];
							}
						}

						// Format for a database date value
						string sValue = "";
						// All three parts must be present, non-empty and not "-1". sqlDateValue
						// then returns month/date/year text, or "null" if a part is not a number;
						// in every other case the value is "null".
						if ((null != sYear) && (false == sYear.Equals("-1")) && (sYear.Length > 0) &&
						    (null != sMonth) && (false == sMonth.Equals("-1")) && (sMonth.Length > 0) &&
						    (null != sDate) && (false == sDate.Equals("-1")) && (sDate.Length > 0))
						{
							sValue = sqlDateValue(sYear, sMonth, sDate);
						}
						else // we don't have a value
						{
							sValue = "null";
						}
						sBranchVariableString =
							ReplaceNullValuesIfFoundInBranchVariableString(sBranchVariableString,
												      sValue,
												      sFieldName,
												      userHash,
												      responseBodyArrayList);
					}
				}
			}

			// Second pass: retrieve the records and run the queued SQL commands
			iRecordIndex = 0;
			// The second pass starts from the same state as the first, so sequence numbers and
			// passes line up with the names the form posted.
			iSequenceLength = 0;
			iSequenceOriginIndex = -1;
			iSequenceCounter = 0;
			iSequenceIteration = 0;
			iFirstRecord = 0;
			iRecordCount = 0;
			bInSequence = false;

			for (int i = 0; i < elementArraylist.Count; i++)
			{
				int iElementStructure = (int)elementArraylist[i];
				string sElementText = (string)elementTextArraylist[i];
				int iElementNumber = (int)elementKeywordArraylist[i];
				string sElementVarText = (string)elementVarTextArraylist[i];

				// Remember where the pressed button leads
				if ((iElementStructure == c.ELEMENT_DB_ACTION_BUTTON) ||
				    (iElementStructure == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON))
				{
					string sSequenceButton = "";
					if (bInSequence)
					{
						sSequenceButton = "DBbutton" + i +
							"." + iSequenceCounter +
							"." + iSequenceIteration +
							"." + iRecordIndex;
					}
					if (((false == bInSequence) && (iSpecialKeywordsPosition == i)) ||
					    (bInSequence && sPressedButton.Equals(sSequenceButton)))
					{
						// The branch string is copied as it stands at this point, after the first
						// pass filled in the submitted values.
						sButtonTarget = sElementVarText;
						sButtonBranchVariables = sBranchVariableString;
					}
				}

				if (iElementStructure == c.ELEMENT_DB_RETRIEVE_RECORD)
				{
					// Retrieve commands are stored encoded, so they are decoded before any
					// variables are substituted.
					string sRetrieveCommand = ConvertHtmlHexCodesToChars(sElementText,false);

					// Branch variables are taken from userHash first, then from the posted
					// BranchVars field. The string carried by the pressed button is used only when
					// both of those are absent or empty.
					string sBranchVariables = (string)userHash["BranchVariables"];
					if (null == sBranchVariables)
					{
						sBranchVariables = myRequest.Form["BranchVars"];
					}
					if (null == sBranchVariables)
					{
						sBranchVariables = "";
					}
					if ((0 == sBranchVariables.Length) && (sBranchVariableString.Length > 0))
					{
						sBranchVariables = sBranchVariableString;
					}
					bool bDone = false;
					if (0 == sBranchVariables.Length)
					{
						bDone = true;
					}
					// Names and values alternate in the combo string: positions 1 and 2 hold the
					// first pair, 3 and 4 the next. The first pair with an empty value ends the
					// loop, so any later pairs are never applied.
					int iComboPosition = 1;
					while (false == bDone)
					{
						string sVariableName = GetValueFromDoubleTildeComboValue(sBranchVariables,iComboPosition++);
						string sVariableValue = GetValueFromDoubleTildeComboValue(sBranchVariables,iComboPosition++);
						if (0 == sVariableValue.Length)
						{
							bDone = true;
						}
						else
						{
							// Each value is quoted for SQL and replaces both ~name~ and
							// ~this.name~. For a name that already starts with this., the form
							// without that prefix is replaced as well. The pair Qty and 5 turns
							// ~Qty~ and ~this.Qty~ into 5.
							sVariableValue = sqlTextValue(sVariableValue);
							string sPattern = "~" + sVariableName + "~";
							sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,sPattern,sVariableValue,userHash,responseBodyArrayList);
							if (false == sVariableName.StartsWith("this."))
							{
								sPattern = "~this." + sVariableName + "~";
								sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,sPattern,sVariableValue,userHash,responseBodyArrayList);
							}
							else
							{
								sPattern = "~" + sVariableName.Substring(5) + "~";
								sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,sPattern,sVariableValue,userHash,responseBodyArrayList);
							}
						}
					}

					// The user tokens are matched as plain substrings, without delimiters, after
					// the branch variables have been substituted.
					sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,"SerfUserID",iSU_ID.ToString(),userHash,responseBodyArrayList);
					sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,"SerfFirstName",sqlTextValue(sSerfUserFirstName),userHash,responseBodyArrayList);
					sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,"SerfLastName",sqlTextValue(sSerfUserLastName),userHash,responseBodyArrayList);
					sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,"SerfEmail",sqlTextValue(sSerfUserEmail),userHash,responseBodyArrayList);
					sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,"SerfUserName",sqlTextValue(sSerfUserSerfName),userHash,responseBodyArrayList);

					// The command as it may be reported, without the user's password
					string sReportedCommand = sRetrieveCommand;

					// sReportedCommand was copied before this substitution, so the monitor table
					// and the advisory show the SerfPassword token rather than its value.
					sRetrieveCommand = ReplaceSubstringInString(sRetrieveCommand,"SerfPassword",sqlTextValue(sSerfUserPassword),userHash,responseBodyArrayList);

					// The element's number selects the data source whose connection string runs
					// this command.
					string sConnectionString =
						GetDataSourceConnectionString(iElementNumber,userHash,responseBodyArrayList);
					SqlDataAdapter myAdapter = new SqlDataAdapter(sRetrieveCommand,sConnectionString);
					// All retrieves share one DataSet. Each Fill adds or extends a table named by
					// the element's decoded var text, which later sequences and queued commands
					// look up by name.
					if (null == myDataSetForSerf)
					{
						myDataSetForSerf = new DataSet();
					}
					try
					{
						myAdapter.Fill(myDataSetForSerf,ConvertHtmlHexCodesToChars(sElementVarText,false));
						// The record count always comes from the first table in the DataSet, so a
						// later retrieve into a different table leaves it unchanged.
						iRecordCount = myDataSetForSerf.Tables[0].Rows.Count;
					}
					catch (Exception myException)
					{
						sError = "An error occured retrieving the record for parameter " + i +
							"; the SQL command is:<p>" + sReportedCommand +
							"<p>The error message is:<p>";
						AppendToSerfMonitorTable(sError);
						AppendToSerfMonitorTable(myException.Message);
						// Errors always go to the monitor table. They appear on the page only for
						// users at level 3 or below, and never while a syllabus or an item is
						// being edited.
						if ((iLevel <= 3) &&
						    (false == sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString())) &&
						    (false == sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString())))
						{
							AppendHtmlAuthorAdvisory(sError + myException.Message,userHash,responseBodyArrayList);
						}
					}
				}
				else if (iElementStructure == c.ELEMENT_DB_BEGIN_SEQUENCER)
				{
					// Here the length can be overridden: when the var text names a table already
					// in the DataSet, the sequence runs once per row of that table, e.g. 4 rows
					// give 4 passes whatever the stored number.
					iSequenceLength = iElementNumber;

					// A named table runs once per retrieved record
					if ((sElementVarText.Length > 0) && (null != myDataSetForSerf))
					{
						DataTable myTable = myDataSetForSerf.Tables[sElementVarText];
						if (null != myTable)
						{
							iSequenceLength = myTable.Rows.Count;
						}
					}
					// A length of 0 starts no sequence. The elements up to the end marker then run
					// once, and the end marker, finding the pass above 0, leaves the state out of
					// sequence.
					if (iSequenceLength > 0)
					{
						iSequenceOriginIndex = i;
						iSequenceCounter++;
						iSequenceIteration = 1;
						iRecordIndex = 0;

						sKey = "DB_SEQUENCER_ORIGIN." + iSequenceCounter +
							"." + iSequenceIteration +
							"." + sItemID +
							"." + iElementStructure;

						if (null != myRequest.Form[sKey])
						{
							iRecordIndex = System.Convert.ToInt32(myRequest.Form[sKey]);
						}
						iFirstRecord = iRecordIndex;
						bInSequence = true;
					}
				}
				else if (iElementStructure == c.ELEMENT_DB_END_SEQUENCER)
				{
					iSequenceIteration++;
					iRecordIndex++;
					if (iSequenceIteration <= iSequenceLength)
					{
						i = iSequenceOriginIndex;
					}
					else
					{
						bInSequence = false;
					}
				}
				else if (iElementStructure == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
				{
					if (iSpecialKeywordsPosition == i)
					{
						// Next page: the first record plus the length, capped so that a full page
						// remains. A first record of 10, length 5 and 18 records give 15, capped
						// to 13, so records 13 to 17 show.
						int iNewNextRecordMarker = iFirstRecord + iSequenceLength;
						if (iNewNextRecordMarker > iRecordCount - iSequenceLength)
						{
							iNewNextRecordMarker = iRecordCount - iSequenceLength;
						}
						sKey = "DB_NEXT_RECORD." + sItemID + "." + iElementStructure;
						userHash.Remove(sKey);
						userHash.Add(sKey,iNewNextRecordMarker);
					}
				}
				else if (iElementStructure == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
				{
					if (iSpecialKeywordsPosition == i)
					{
						int iNewPreviousRecordMarker = iFirstRecord - iSequenceLength;
						if (iNewPreviousRecordMarker < 0)
						{
							iNewPreviousRecordMarker = 0;
						}
						sKey = "DB_NEXT_RECORD." + sItemID + "." + iElementStructure;
						userHash.Remove(sKey);
						userHash.Add(sKey,iNewPreviousRecordMarker);
					}
				}
				else if (iElementStructure == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
				{
					if (iSpecialKeywordsPosition == i)
					{
						int iNewUpdateRecordMarker = iFirstRecord;
						if (iNewUpdateRecordMarker < 0)
						{
							iNewUpdateRecordMarker = 0;
						}
						sKey = "DB_NEXT_RECORD." + sItemID + "." + iElementStructure;
						userHash.Remove(sKey);
						userHash.Add(sKey,iNewUpdateRecordMarker);
					}
				}
				else if (iElementStructure == c.ELEMENT_DB_QUEUE_SQL)
				{
					// Each queue element starts with one command. A repeating menu with several
					// selections can replace the list with one command per value.
					ArrayList commandArrayList = new ArrayList();
					string sCommand = ConvertHtmlHexCodesToChars(sElementText,false);

					// Long commands are stored in segments
					if (sCommand.StartsWith("~~file~~"))
					{
						// The 8-character ~~file~~ prefix marks a long command. The rest of the
						// stored text goes to GetSegmentsFromLongStringIntoString, and the joined
						// result is decoded.
						sCommand = ConvertHtmlHexCodesToChars(
							GetSegmentsFromLongStringIntoString(sElementText.Substring(8),
											    false,
											    userHash,
											    responseBodyArrayList),
							false);
					}

					// bExecute can be cleared by a blank required field or by the button window
					// check below.
					bool bExecute = true;

					// Unlike on the retrieve path, the password is substituted together with the
					// other tokens, and no unsubstituted copy of a queued command is kept for
					// reporting.
					sCommand = ReplaceSubstringInString(sCommand,"SerfUserID",iSU_ID.ToString(),userHash,responseBodyArrayList);
					sCommand = ReplaceSubstringInString(sCommand,"SerfFirstName",sqlTextValue(sSerfUserFirstName),userHash,responseBodyArrayList);
					sCommand = ReplaceSubstringInString(sCommand,"SerfLastName",sqlTextValue(sSerfUserLastName),userHash,responseBodyArrayList);
					sCommand = ReplaceSubstringInString(sCommand,"SerfEmail",sqlTextValue(sSerfUserEmail),userHash,responseBodyArrayList);
					sCommand = ReplaceSubstringInString(sCommand,"SerfUserName",sqlTextValue(sSerfUserSerfName),userHash,responseBodyArrayList);
					sCommand = ReplaceSubstringInString(sCommand,"SerfPassword",sqlTextValue(sSerfUserPassword),userHash,responseBodyArrayList);
					commandArrayList.Add(sCommand);

					// Put the submitted field values into the commands.  A
					// required field (named in the element's variable text)
					// that was left blank stops the commands from running.
					for (int j = 0; j < elementArraylist.Count; j++)
					{
						// Every field element of the item is substituted into every queued
						// command, wherever the field sits relative to the command.
						int iFieldStructure = (int)elementArraylist[j];
						string sFieldText = (string)elementTextArraylist[j];
						string sFieldVarText = (string)elementVarTextArraylist[j];
						string sFieldInfo = (string)elementInfoArraylist[j];

						if (iFieldStructure == c.ELEMENT_DB_EDIT_FIELD)
						{
							// Edit fields are matched as ~<info>.<text>~, the same name the first
							// pass used in the branch string.
							string sPattern = "~" + sFieldInfo + "." + sFieldText + "~";
							string sDBvariable = "DB" + j;
							string sValue = myRequest[sDBvariable];
							if (null == sValue)
							{
								sValue = "";
							}
							if (bInSequence)
							{
								string sSequenceVariable = sDBvariable +
									"." + iSequenceCounter +
									"." + iSequenceIteration +
									"." + iRecordIndex;
								string sSequenceValue = myRequest[sSequenceVariable];
								if (null != sSequenceValue)
								{
									sValue = sSequenceValue;
								}
							}
							sValue = ConvertCriticalCharsToHtmlHexCodes(sValue);
							// A field is required when its pattern appears in the queue element's
							// var text; a blank or whitespace value then stops this element's
							// commands. With var text ~Orders.Total~ and an empty DB7, nothing
							// runs.
							if ((-1 != sElementVarText.IndexOf(sPattern)) && (0 == sValue.Trim().Length))
							{
								bExecute = false;
							}
							for (int k = 0; k < commandArrayList.Count; k++)
							{
								sCommand = (string)commandArrayList[k];
								sCommand = ReplaceSubstringInString(sCommand,sPattern,sValue,userHash,responseBodyArrayList);
								commandArrayList[k] = sCommand;
							}
						}
						else if (iFieldStructure == c.ELEMENT_DB_DISPLAY_MENU)
						{
							string sMenuColumn = GetValueFromDoubleTildeComboValue(sFieldInfo,1);
							string sRepeating = GetValueFromDoubleTildeComboValue(sFieldInfo,3);
							string sPattern = "~" + sFieldText + "." + sFieldVarText + "." + sMenuColumn + "~";
							string sDBvariable = "DB" + j;
							// A menu that was not sent becomes the four-character text null, so
							// only a posted blank value counts as missing.
							string sValue = myRequest[sDBvariable];
							if (null == sValue)
							{
								sValue = "null";
							}
							if (bInSequence)
							{
								string sSequenceVariable = sDBvariable +
									"." + iSequenceCounter +
									"." + iSequenceIteration +
									"." + iRecordIndex;
								string sSequenceValue = myRequest[sSequenceVariable];
								if (null != sSequenceValue)
								{
									sValue = sSequenceValue;
								}
							}
							if ((-1 != sElementVarText.IndexOf(sPattern)) && (0 == sValue.Trim().Length))
							{
								bExecute = false;
							}

							// sqlTextValue runs after the required check and before substitution.
							sValue = sqlTextValue(sValue);

							// A repeating menu with several selections produces
							// one command per selection
							if ((false == sRepeating.Equals("1")) || (-1 == sValue.IndexOf(",")))
							{
								for (int k = 0; k < commandArrayList.Count; k++)
								{
									sCommand = (string)commandArrayList[k];
									sCommand = ReplaceSubstringInString(sCommand,sPattern,sValue,userHash,responseBodyArrayList);
									commandArrayList[k] = sCommand;
								}
							}
							else
							{
								commandArrayList =
									ReplaceSubstringInStringFromCommaSeparatedListOfMultipleValues(sCommand,
																      commandArrayList,
																      sPattern,
																      sValue,
																      userHash,
																      responseBodyArrayList);
							}
						}
						else if (iFieldStructure == c.ELEMENT_DB_ENTRY_FIELD)
						{
							// Entry fields are matched as ~<table>.<text>~, with the table taken
							// from the first combo value of the info.
							string sTableName = GetValueFromDoubleTildeComboValue(sFieldInfo,1);
							GetValueFromDoubleTildeComboValue(sFieldInfo,2);
							string sPattern = "~" + sTableName + "." + sFieldText + "~";
							string sDBvariable = "DB" + j;
							string sValue = myRequest[sDBvariable];
							if (bInSequence)
							{
								string sSequenceVariable = sDBvariable +
									"." + iSequenceCounter +
									"." + iSequenceIteration +
									"." + iRecordIndex;
								string sSequenceValue = myRequest[sSequenceVariable];
								if (null != sSequenceValue)
								{
									sValue = sSequenceValue;
								}
							}
							sValue = ConvertCriticalCharsToHtmlHexCodes(sValue);
							if ((-1 != sElementVarText.IndexOf(sPattern)) && (0 == sValue.Trim().Length))
							{
								bExecute = false;
							}
							for (int k = 0; k < commandArrayList.Count; k++)
							{
								sCommand = (string)commandArrayList[k];
								sCommand = ReplaceSubstringInString(sCommand,sPattern,sValue,userHash,responseBodyArrayList);
								commandArrayList[k] = sCommand;
							}
						}
						else if ((iFieldStructure == c.ELEMENT_DB_DATE_EDIT_FIELD) ||
							 (iFieldStructure == c.ELEMENT_DB_DATE_ENTRY_FIELD))
						{
							string sPattern = "~" + sFieldInfo + "." + sFieldText + "~";
							string sDBvariable = "DB" + j;
							string sYear = myRequest[sDBvariable + "Year"];
							string sMonth = myRequest[sDBvariable + "Month"];
							string sDate = myRequest[sDBvariable + "Date"];
							if (bInSequence)
							{
								string sSequenceVariable = sDBvariable +
									"." + iSequenceCounter +
									"." + iSequenceIteration +
									"." + iRecordIndex;
								if (null != myRequest[sSequenceVariable])
								{
									sYear = myRequest[sSequenceVariable + "Year"];
									sMonth = myRequest[sSequenceVariable + "Month"];
									sDate = myRequest[sSequenceVariable + "Date"];
								}
							}
							string sValue = "";
							// sValue is always either a date text or "null" here, so the required
							// check below never stops a command because of a date.
							if ((null != sYear) && (false == sYear.Equals("-1")) && (sYear.Length > 0) &&
							    (null != sMonth) && (false == sMonth.Equals("-1")) && (sMonth.Length > 0) &&
							    (null != sDate) && (false == sDate.Equals("-1")) && (sDate.Length > 0))
							{
								sValue = sqlDateValue(sYear, sMonth, sDate);
							}
							else
							{
								sValue = "null";
							}
							if ((-1 != sElementVarText.IndexOf(sPattern)) && (0 == sValue.Trim().Length))
							{
								bExecute = false;
							}
							for (int k = 0; k < commandArrayList.Count; k++)
							{
								sCommand = (string)commandArrayList[k];

								// A missing date replaces its quotes too
								if (false == sValue.Equals("null"))
								{
									sCommand = ReplaceSubstringInString(sCommand,sPattern,sValue,userHash,responseBodyArrayList);
								}
								else
								{
									// If a command writes the pattern without single quotes around
									// it, a missing date leaves the ~pattern~ text in place.
									sCommand = ReplaceSubstringInString(sCommand,"'" + sPattern + "'",sValue,userHash,responseBodyArrayList);
								}
								commandArrayList[k] = sCommand;
							}
						}
					}

					for (int k = 0; k < commandArrayList.Count; k++)
					{
						sCommand = (string)commandArrayList[k];
						// After the form fields, tokens beginning with ~ or ~this. are handled.
						// The shared DataSet and the current record index are passed, so values
						// can be drawn from the row of the current pass.
						sCommand = replaceVariablesBeginningWithTildeOrTildeThis(iPurpose,
												       sCommand,
												       myDataSetForSerf,
												       iRecordIndex,
												       null,
												       -1,
												       userHash,
												       responseBodyArrayList);
						commandArrayList[k] = sCommand;
					}

					for (int k = 0; k < commandArrayList.Count; k++)
					{
						sCommand = (string)commandArrayList[k];

						// Branch variables are applied last, with the same sources and the same
						// stop rule as for retrieve commands.
						string sBranchVariables = (string)userHash["BranchVariables"];
						if (null == sBranchVariables)
						{
							sBranchVariables = myRequest.Form["BranchVars"];
						}
						if (null == sBranchVariables)
						{
							sBranchVariables = "";
						}
						if ((0 == sBranchVariables.Length) && (sBranchVariableString.Length > 0))
						{
							sBranchVariables = sBranchVariableString;
						}
						bool bDone = false;
						if (0 == sBranchVariables.Length)
						{
							bDone = true;
						}
						int iComboPosition = 1;
						while (false == bDone)
						{
							string sVariableName = GetValueFromDoubleTildeComboValue(sBranchVariables,iComboPosition++);
							string sVariableValue = GetValueFromDoubleTildeComboValue(sBranchVariables,iComboPosition++);
							if (0 == sVariableValue.Length)
							{
								bDone = true;
							}
							else
							{
								sVariableValue = sqlTextValue(sVariableValue);
								string sPattern = "~" + sVariableName + "~";
								sCommand = ReplaceSubstringInString(sCommand,sPattern,sVariableValue,userHash,responseBodyArrayList);
								if (false == sVariableName.StartsWith("this."))
								{
									sPattern = "~this." + sVariableName + "~";
									sCommand = ReplaceSubstringInString(sCommand,sPattern,sVariableValue,userHash,responseBodyArrayList);
								}
								else
								{
									sPattern = "~" + sVariableName.Substring(5) + "~";
									sCommand = ReplaceSubstringInString(sCommand,sPattern,sVariableValue,userHash,responseBodyArrayList);
								}
							}
						}
						commandArrayList[k] = sCommand;
					}

					// Only run the commands that belong to the pressed button
					int iPriorButton = getPositionOfPriorButton(iSpecialKeywordsPosition,
										   elementArraylist,
										   userHash,
										   responseBodyArrayList);
					// The positions of the prior and next buttons around the pressed one bound
					// which queue elements run. With a prior button at 2, the pressed one at 6 and
					// the next at 9, a queue at 1 is skipped, one at 4 runs, one at 7 is skipped
					// and one at 10 runs. When the prior position is -1, neither test applies and
					// every queue runs.
					int iNextButton = getPositionOfNextButton(iSpecialKeywordsPosition,
										 elementArraylist,
										 userHash,
										 responseBodyArrayList);
					if ((-1 != iPriorButton) && (i < iPriorButton))
					{
						bExecute = false;
					}
					else if ((-1 != iPriorButton) && (i < iNextButton))
					{
						if (i > iSpecialKeywordsPosition)
						{
							bExecute = false;
						}
						if ((i <= iPriorButton) || (iPriorButton >= iSpecialKeywordsPosition))
						{
							bExecute = false;
						}
					}

					if (bExecute)
					{
						for (int k = 0; k < commandArrayList.Count; k++)
						{
							sCommand = (string)commandArrayList[k];
							SubmitSQLExecuteNonQuerySpecifyDatasource(sCommand,
												  iElementNumber,
												  userHash,
												  responseBodyArrayList);
						}
					}
					commandArrayList.Clear();
				}
			}

			// The retrieved tables are emptied once all elements have run.
			if (null != myDataSetForSerf)
			{
				myDataSetForSerf.Clear();
			}

			// Go back to the page the form came from, or to the button's target
			Syllabus mySyllabus = new Syllabus();
			// Var1 is the default position; a button target replaces it below.
			string sPosition = sITNvar1;
			if (sButtonTarget.Length > 0)
			{
				int iBookmarkPosition = sButtonTarget.ToLower().IndexOf("#bookmark");
				if (-1 != iBookmarkPosition)
				{
					// Everything from #bookmark onward, found without regard to case, is cut, so
					// EventID42#Bookmark3 becomes EventID42.
					sButtonTarget = sButtonTarget.Substring(0,iBookmarkPosition);
				}
				if (userHash.ContainsKey("BranchVariables"))
				{
					userHash.Remove("BranchVariables");
				}
				if (sButtonBranchVariables.Length > 0)
				{
					// The pressed button's branch variables replace any earlier entry, so later
					// code that reads BranchVariables from userHash, as the retrieve step here
					// does, gets them. An empty string leaves no entry at all.
					userHash.Add("BranchVariables",sButtonBranchVariables);
				}
				string sEventID = sButtonTarget;
				if (sEventID.StartsWith("EventID"))
				{
					// The 7-character EventID prefix is dropped, leaving 42 in the example above;
					// Convert.ToInt16 below throws if the rest is not a number.
					sEventID = sEventID.Substring(7);
				}
				// For a displayed syllabus, the event ID is turned into its syllabus position; the
				// two edit views use the event ID directly as the position.
				if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
				{
					sPosition = WhatSyllabusPositionIsThisEventID(iSyllabusCounter,
										      System.Convert.ToInt16(sEventID),
										      userHash,
										      responseBodyArrayList).ToString();
				}
				else if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
				{
					sPosition = sEventID;
				}
				else if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
				{
					sPosition = sEventID;
				}
			}

			if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
			{
				// The position is 1-based here and is passed one lower. A Purpose that matches
				// none of the three values appends nothing further.
				mySyllabus.viewSyllabus(5,
							System.Convert.ToInt16(sPosition) - 1,
							null,
							userHash,
							responseBodyArrayList);
				return;
			}
			if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
			{
				mySyllabus.editSyllabus(System.Convert.ToInt16(sPosition),
							userHash,
							responseBodyArrayList);
				return;
			}
			if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
			{
				myItem.editItem(sPosition,
						sItemID,
						"",
						iSyllabusCounter.ToString(),
						"",
						"",
						"",
						"",
						userHash,
						responseBodyArrayList);
				return;
			}
		}
		// End of UpdateDatabaseViewer() *****************

		// Runs the search described by a search form's elements against the
		// tables and columns it names, stores the results for the page, and
		// redisplays the page the form came from.
		public void ProcessSearchForm(Hashtable userHash,
					      ArrayList responseBodyArrayList)
		{
			// sTemp is reused for each posted search term and for the error text.
			string sTemp = "";

			HttpRequest myRequest = (HttpRequest)userHash["HttpRequest"];

			string sItemID = myRequest["ItemID"];

			string sPurpose = myRequest["Purpose"];

			string sITNvar1 = myRequest["Var1"];

			if ((null == sItemID) || (0 == sItemID.Length))
			{
				AppendHtmlTotalFeedbackMessage("Incomplete Database View",

							       "The view did not occur because you left a field blank",

							       "on the form. Please click your browser's Back button",

							       "and make sure all the fields are filled in.",
							       "",
							       userHash,

							       responseBodyArrayList);
				return;
			}

			ArrayList elementArraylist = new ArrayList();
			ArrayList elementTextArraylist = new ArrayList();
			ArrayList elementPositionArraylist = new ArrayList();
			ArrayList elementKeywordArraylist = new ArrayList();
			ArrayList elementVarTextArraylist = new ArrayList();
			ArrayList elementInfoArraylist = new ArrayList();
			Item myItem = new Item();

			myItem.collectItemEntriesIntoArrayLists(sItemID,
					elementArraylist,
					elementTextArraylist,
					elementPositionArraylist,
					elementKeywordArraylist,
					elementVarTextArraylist,
					elementInfoArraylist,
					userHash,
					responseBodyArrayList);

			// The search button's var text decides where the page goes afterwards; with several
			// search buttons, the last one wins.
			string sButtonTarget = "";

			int iSyllabusCounter = (int)userHash["Syllabus"];

			// Level controls whether fallback search errors are shown on the page.
			int iLevel = (int)userHash["Level"];

			// Search terms and the places to search
			ArrayList phraseArrayList = new ArrayList();
			// Phrase, AND and NOT terms are kept in separate lists because NOT terms are combined
			// differently. The table, column and data source lists are parallel, with one entry
			// per place to search.
			ArrayList andArrayList = new ArrayList();
			ArrayList notArrayList = new ArrayList();
			ArrayList tableArrayList = new ArrayList();
			ArrayList columnArrayList = new ArrayList();
			ArrayList dataSourceArrayList = new ArrayList();

			for (int i = 0; i < elementArraylist.Count; i++)
			{
				int iElementStructure = (int)elementArraylist[i];
				string sElementText = (string)elementTextArraylist[i];
				int iElementNumber = (int)elementKeywordArraylist[i];
				string sElementVarText = (string)elementVarTextArraylist[i];
				string sElementInfo = (string)elementInfoArraylist[i];

				if (iElementStructure == c.ELEMENT_SEARCH_BUTTON)
				{
					sButtonTarget = sElementVarText;
				}
				else if (iElementStructure == c.ELEMENT_SEARCH_PHRASE)
				{
					// Each term is posted as Search<i> for element i. Empty terms are dropped, and
					// single quotes are doubled for the SQL literal.
					sTemp = myRequest["Search" + i];
					if ((null != sTemp) && (sTemp.Length > 0))
					{
						phraseArrayList.Add(sTemp.Replace("'", "''"));
					}
				}
				else if (iElementStructure == c.ELEMENT_SEARCH_AND)
				{
					sTemp = myRequest["Search" + i];
					if ((null != sTemp) && (sTemp.Length > 0))
					{
						andArrayList.Add(sTemp.Replace("'", "''"));
					}
				}
				else if (iElementStructure == c.ELEMENT_SEARCH_NOT)
				{
					sTemp = myRequest["Search" + i];
					if ((null != sTemp) && (sTemp.Length > 0))
					{
						notArrayList.Add(sTemp.Replace("'", "''"));
					}
				}
				else if (iElementStructure == c.ELEMENT_SEARCH_IN)
				{
					// A fixed search location needs both a table (the element info) and a column
					// (the element text); the element's number is the data source.
					if ((sElementInfo.Length > 0) && (sElementText.Length > 0))
					{
						tableArrayList.Add(sElementInfo);
						columnArrayList.Add(sElementText);
						dataSourceArrayList.Add(iElementNumber);
					}
				}
				else if (iElementStructure == c.ELEMENT_SEARCH_IN_CHECKBOX)
				{
					// A checkbox location is searched only when its box posts exactly "1".
					sTemp = myRequest["Search" + i];
					if ((null != sTemp) && sTemp.Equals("1"))
					{
						tableArrayList.Add(sElementInfo);
						columnArrayList.Add(sElementText);
						dataSourceArrayList.Add(iElementNumber);
					}
				}
			}

			DataSet myDataSetForSerf = null;

			// Build the full-text search condition
			string sSearchCondition = "";

			// Phrases and AND terms are each put in double quotes and joined with AND. NOT terms
			// always add " AND NOT ", even when nothing comes before them. The phrase red, the AND
			// term blue and the NOT term green give roughly "red" AND "blue" AND NOT "green".
			for (int i = 0; i < phraseArrayList.Count; i++)
			{
				if (sSearchCondition.Length > 0)
				{
					sSearchCondition += " AND ";
				}
				sSearchCondition = sSearchCondition + "\"" + phraseArrayList[i] + "\" ";
			}
			for (int i = 0; i < andArrayList.Count; i++)
			{
				if (sSearchCondition.Length > 0)
				{
					sSearchCondition += " AND ";
				}
				sSearchCondition = sSearchCondition + "\"" + andArrayList[i] + "\" ";
			}
			for (int i = 0; i < notArrayList.Count; i++)
			{
				sSearchCondition += " AND NOT ";
				sSearchCondition = sSearchCondition + "\"" + notArrayList[i] + "\" ";
			}

			// Each location is searched separately, through its own data source's connection
			// string.
			for (int i = 0; i < tableArrayList.Count; i++)
			{
				string sTable = (string)tableArrayList[i];
				string sColumn = (string)columnArrayList[i];
				int iDataSourceID = (int)dataSourceArrayList[i];

				// The whole condition sits inside one single-quoted literal passed to CONTAINS on
				// the location's column.
				string sQuery = "select * from " + sTable +
					" WHERE CONTAINS (" + sColumn + ", '" + sSearchCondition + "')";

				string sConnectionString =
					GetDataSourceConnectionString(iDataSourceID,userHash,responseBodyArrayList);
				SqlDataAdapter myAdapter = new SqlDataAdapter(sQuery,sConnectionString);
				if (null == myDataSetForSerf)
				{
					myDataSetForSerf = new DataSet();
				}
				// Any exception from the full-text fill, whatever its cause, switches this
				// location to the charindex search. That first error is only logged, never shown.
				bool bFullTextFailed = false;
				try
				{
					myAdapter.Fill(myDataSetForSerf,ConvertHtmlHexCodesToChars(sTable,false));
				}
				catch (Exception myException)
				{
					sTemp = "An error occured conducting the search; the SQL command is:<p>" +
						sQuery + "<p>The error message is:<p>";
					AppendToSerfMonitorTable(sTemp);
					AppendToSerfMonitorTable(myException.Message);
					bFullTextFailed = true;
				}

				// Without a full-text index, search the column character by character
				if (bFullTextFailed)
				{
					sQuery = "Select * from " + sTable + " where ";
					bool bConditionAdded = false;
					for (int j = 0; j < phraseArrayList.Count; j++)
					{
						if (bConditionAdded)
						{
							sQuery += " AND ";
						}
						// charindex returns the 1-based position of a term, or 0 when it is
						// absent, so <> 0 means the column contains the term and = 0 means it
						// lacks it.
						sQuery = sQuery + "charindex('" + phraseArrayList[j] + "', " + sColumn + ") <> 0 ";
						bConditionAdded = true;
					}
					for (int j = 0; j < andArrayList.Count; j++)
					{
						if (bConditionAdded)
						{
							sQuery += " AND ";
						}
						sQuery = sQuery + "charindex('" + andArrayList[j] + "', " + sColumn + ") <> 0 ";
						bConditionAdded = true;
					}
					for (int j = 0; j < notArrayList.Count; j++)
					{
						if (bConditionAdded)
						{
							sQuery += " AND ";
						}
						sQuery = sQuery + "charindex('" + notArrayList[j] + "', " + sColumn + ") = 0 ";
						bConditionAdded = true;
					}

					// No search terms finds nothing
					if (sQuery.EndsWith("where "))
					{
						// With no terms, the query ends in "where ", so "1 = 2" completes it and
						// it returns no rows. An empty condition also makes the CONTAINS query
						// fail first, which is how this path is reached.
						sQuery += "1 = 2";
					}
					SqlDataAdapter myCharAdapter = new SqlDataAdapter(sQuery,sConnectionString);
					try
					{
						// Results go into a DataTable named after the table, so several locations
						// on the same table add their rows to one table.
						myCharAdapter.Fill(myDataSetForSerf,ConvertHtmlHexCodesToChars(sTable,false));
					}
					catch (Exception myException)
					{
						sTemp = "An error occured conducting the search; the SQL command is:<p>" +
							sQuery + "<p>The error message is:<p>";
						AppendToSerfMonitorTable(sTemp);
						AppendToSerfMonitorTable(myException.Message);
						// Only fallback errors reach the page, under the same level and purpose
						// rule as in UpdateDatabaseViewer.
						if ((iLevel <= 3) &&
						    (false == sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString())) &&
						    (false == sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString())))
						{
							AppendHtmlAuthorAdvisory(sTemp + myException.Message,userHash,responseBodyArrayList);
						}
					}
				}
			}

			// The DataSet replaces any earlier results under SerfSearchResults; when no location
			// was searched it is null, which a Hashtable accepts as a value.
			if (userHash.Contains("SerfSearchResults"))
			{
				userHash.Remove("SerfSearchResults");
			}
			userHash.Add("SerfSearchResults",myDataSetForSerf);

			Syllabus mySyllabus = new Syllabus();
			string sPosition = sITNvar1;
			if (sButtonTarget.Length > 0)
			{
				int iBookmarkPosition = sButtonTarget.ToLower().IndexOf("#bookmark");
				if (-1 != iBookmarkPosition)
				{
					sButtonTarget = sButtonTarget.Substring(0,iBookmarkPosition);
				}
				// BranchVariables are removed here, but unlike in UpdateDatabaseViewer nothing
				// replaces them.
				if (userHash.ContainsKey("BranchVariables"))
				{
					userHash.Remove("BranchVariables");
				}
				string sEventID = sButtonTarget;
				if (sEventID.StartsWith("EventID"))
				{
					sEventID = sEventID.Substring(7);
				}
				if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
				{
					sPosition = WhatSyllabusPositionIsThisEventID(iSyllabusCounter,
										      System.Convert.ToInt16(sEventID),
										      userHash,
										      responseBodyArrayList).ToString();
				}
				else if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
				{
					sPosition = sEventID;
				}
				else if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
				{
					sPosition = sEventID;
				}
			}

			if (sPurpose.Equals(c.DISPLAYforSYLLABUS.ToString()))
			{
				// Redisplay works as in UpdateDatabaseViewer: a syllabus view receives the 1-based
				// position one lower, and the edit views receive the event ID.
				mySyllabus.viewSyllabus(5,
							System.Convert.ToInt16(sPosition) - 1,
							null,
							userHash,
							responseBodyArrayList);
				return;
			}
			if (sPurpose.Equals(c.DISPLAYforSYLLABUS_EDIT.ToString()))
			{
				mySyllabus.editSyllabus(System.Convert.ToInt16(sPosition),
							userHash,
							responseBodyArrayList);
				return;
			}
			if (sPurpose.Equals(c.DISPLAYforITEM_EDIT.ToString()))
			{
				myItem.editItem(sPosition,
						sItemID,
						"",
						iSyllabusCounter.ToString(),
						"",
						"",
						"",
						"",
						userHash,
						responseBodyArrayList);
				return;
			}
		}
		// End of ProcessSearchForm() *****************

		// Returns the value as an integer for an SQL statement, or NULL if it isn't one.
		private string sqlIntegerValue(string sValue)
		{
			// " 42 " gives "42" and "007" gives "7", because the parsed number is what is written
			// back. "4x", "" and null give NULL, so an = comparison matches nothing and an insert
			// stores NULL.
			int iValue = 0;
			if ((null != sValue) && Int32.TryParse(sValue.Trim(), out iValue))
			{
				return iValue.ToString();
			}
			return "NULL";
		}

		// Doubles single quotes so the value stays inside its SQL string literal.
		private string sqlTextValue(string sValue)
		{
			// A null value is returned as null, which adds nothing when concatenated; "it's"
			// becomes "it''s".
			if (null == sValue)
			{
				return sValue;
			}
			return sValue.Replace("'", "''");
		}

		// Returns the date as month/date/year for an SQL statement, or null if a part isn't a number.
		private string sqlDateValue(string sYear, string sMonth, string sDate)
		{
			// TryParse accepts surrounding spaces, fails on null and checks no range, so a month
			// of 13 passes. The returned text is the trimmed original, so a month of "05" stays
			// "05". Any failing part gives the text null.
			int iYear = 0;
			int iMonth = 0;
			int iDate = 0;
			if (Int32.TryParse(sYear, out iYear) &&
			    Int32.TryParse(sMonth, out iMonth) &&
			    Int32.TryParse(sDate, out iDate))
			{
				return sMonth.Trim() + "/" + sDate.Trim() + "/" + sYear.Trim();
			}
			return "null";
		}
	}
}
