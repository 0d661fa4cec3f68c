namespace Serf
{
	using System;
	using System.Collections;
	using System.Data.SqlClient;
	using System.IO;
	using System.Web;

	/// <summary>
	/// Utilities contains the utility functions for SERF Objects.
	/// </summary>
	public partial class Utility
	{

		/// <summary>
		/// <para>This intrinsic procedure Copies the contents of the source <c>ArrayList</c> 
		/// to the HTTP response back to the client.</para>
		/// </summary>
		///
		/// <param name="userHash">
		/// <para>A <c>Hashtable</c> containing the variables given on the URL request</para>
		/// </param>
		///
		/// <param name="sourceArrayList">
		/// <para>The <c>ArrayList</c> to be copied.</para>
		/// </param>
		///
		/// <param name="Response">
		/// <para>The <c>HTTPResponse</c> object to be copied to.</para>
		/// </param>
		///
		/// <returns/>
		public void CopyToHttpResponse(Hashtable userHash, ArrayList sourceArrayList, HttpResponse Response)
		{
			String sOutString = "";
			for (int iListItemCount = 0; iListItemCount < sourceArrayList.Count;
				    ++iListItemCount)
			{
				sOutString = (String)sourceArrayList[iListItemCount];
				Response.Write(sOutString);
			}
		}//end CopyToHttpResponse


		/// <summary>
		/// <para>This utility function gets the current time in Unix long format.</para>
		/// </summary>
		///
		///<returns>
		///<para><c>The number of milliseconds since January 1, 1970.</c></para>
		///</returns>
		///
		public long GetCurrentJavaTime()
		{
			// Both values are converted to milliseconds by dividing ticks (100 ns) by 10000. Local
			// time is used, so the result is offset from UTC milliseconds by the local time-zone
			// offset.
			long longDifference = DateTime.Now.Ticks/10000;
			DateTime dateTimeJavaStart = new DateTime(1970, 1, 1);
			long longVarDateTimeJavaStart = dateTimeJavaStart.Ticks/10000;
			long javaTime = longDifference - longVarDateTimeJavaStart;
			return javaTime;
		}


		/// <summary>
		/// <para>This procedure fills the supplied style Hashtable object with the current style 
		/// settings to be used in the response text and closes the connection.</para>
		/// </summary>
		///
		///<param name = "iCurrentStyle">
		///<para><c>The current style setting from the database.</c></para>
		///</param>
		///<param name = "styleHash">
		///<para><c>The Hashtable object to be filled with style information.</c></para>
		///</param>
		///
		///<param name = "userHash">
		///<para><c>The user's Hashtable object.</c></para>
		///</param>
		public void FillHashWithStyleParameters(
												int iCurrentStyle,
												Hashtable styleHash,
												Hashtable userHash )
		{

			// The six header switches are reset to "No" on every call, so values left from an
			// earlier request do not carry over.
			this.LoadUserHashWithGradePercentageThresholds(userHash);
			// Set default values for the header text string switches
			userHash.Remove("NoSyllabusHeading");
			userHash.Add("NoSyllabusHeading", "No");

			userHash.Remove("NoClusterTitle");
			userHash.Add("NoClusterTitle", "No");

			userHash.Remove("NoNavigationButtons");
			userHash.Add("NoNavigationButtons", "No");

			userHash.Remove("NoBordersHeadersInStrands");
			userHash.Add("NoBordersHeadersInStrands", "No");

			userHash.Remove("NoBordersHeadersInSurveys");
			userHash.Add("NoBordersHeadersInSurveys", "No");

			userHash.Remove("NoBordHeadersInItemsOnSyl");
			userHash.Add("NoBordHeadersInItemsOnSyl", "No");

			// The built-in default style is loaded first and the current style on top of it, so
			// current-style parameters override defaults with the same name. If the two IDs are
			// equal it is loaded only once.
			int iStyle = GetSerfDefaultStyleID(userHash);
			if (iStyle != 0)
			   this.FillHashWithStyle(iStyle, styleHash, userHash);


			if (iCurrentStyle != 0)
			{
				if (iCurrentStyle != iStyle)
					this.FillHashWithStyle(iCurrentStyle, styleHash, userHash);
			}

			// This function loads parameters into the HashTable with any custom styles 
			// supplied from the User table or in the URL. Note that the override order
			// is hard-coded here and not driven by the style table selections.
			this.LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer(userHash);

			// Determine sidebar argument for horizontal centering.
			c.bCenteringDueToSidebar = this.IsSidebarAbsent(userHash);
		}//end FillHashWithStyleParameters



		/// <summary>
		/// <para>Pass custom banner, trailer, or panel settings that override
		/// those given by the current style. The settings may also override
		/// the built-in serf style.</para>
		/// </summary>
		///
		///<param name = "userHash">
		///<para><c>The user's Hashtable object.</c></para>
		///</param>
		public void LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer(Hashtable userHash)
		{

			String banner;
			String trailer;
			String controlPanel;
			String leftSidebar;
			String rightSidebar;
			String menuBar;
			menuBar = (String)userHash["CustomMenuBar"];
			// A custom part is used only when it is present, non-empty and not "0"; "0" means no
			// custom value. The default part is suppressed before the custom one is added.
			if ((menuBar != null)&&(!menuBar.Equals("0"))&&(menuBar.Length > 0))
			{
				this.SuppressDefaultMenuBar(userHash);
				this.AddMenuBarToMenuBarArrayList(menuBar, userHash);
			}

			banner   = (String)userHash["CustomBanner"];
			if ((banner != null )&&(!banner.Equals("0"))&&(banner.Length > 0))
			{
				this.SuppressDefaultBanner(userHash);
				this.AddBannerToBannerArrayList(banner, userHash);
			}
			trailer  = (String)userHash["CustomTrailer"];
			if ((trailer != null)&&(!trailer.Equals("0"))&&(trailer.Length > 0))
			{
				this.SuppressDefaultTrailer(userHash);
				this.AddTrailerToTrailerArrayList(trailer, userHash);
			}

			leftSidebar = (String)userHash["CustomLeftSidebar"];
			if ((leftSidebar != null)&&(!leftSidebar.Equals("0"))&&(leftSidebar.Length > 0))
			{
				this.SuppressDefaultLeftSidebar(userHash);
				this.AddLeftSidebarToLeftSidebarArrayList(leftSidebar, userHash);
			}

			rightSidebar = (String)userHash["CustomRightSidebar"];
			if ((rightSidebar != null)&&(!rightSidebar.Equals("0"))&&(rightSidebar.Length > 0))
			{
				this.SuppressDefaultRightSidebar(userHash);
				this.AddRightSidebarToRightSidebarArrayList(rightSidebar, userHash);
			}

			controlPanel = (String)userHash["CustomControlPanel"];
			if ((controlPanel != null)&&(!controlPanel.Equals("0"))&&(controlPanel.Length > 0))
			{
				this.SuppressDefaultControlPanel(userHash);
				this.AddPanelToControlPanelArrayList(controlPanel, userHash);
			}

		}//end LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer



		/// <summary>
		/// <para>This procedure reads the parameters of the style given by
		/// the integer iStyle argument from the Styles table into the supplied
		/// style Hashtable. A value of "none" is stored as an empty string.</para>
		/// </summary>
		///
		///<param name = "iStyle">
		///<para><c>The ID of the style to be read.</c></para>
		///</param>
		///
		///<param name = "styleHash">
		///<para><c>The Hashtable object to be filled with style information.</c></para>
		///</param>
		///
		///<param name = "userHash">
		///<para><c>The user Hashtable object holding parameters coming on the
		///URL.</c></para>
		///</param>
		public void FillHashWithStyle(int iStyle, Hashtable styleHash, Hashtable userHash)
		{

			String sParm;
			String sValue;
			string sCommandText = "select Parameter, Value from Styles where StyleID = " + iStyle;

			SqlDataReader myReader = (SqlDataReader)this.SubmitSqlExecuteReader(
																				sCommandText,
																				true,
																				userHash );

			if (myReader == null)
			   return;

			while (myReader.Read())
			{
				sParm = (string)myReader["Parameter"];
				if (sParm != null)
				   sParm = sParm.Trim();
				else
					sParm = "";

				sValue = (string)myReader["Value"];
				if (sValue != null)
				   sValue = sValue.Trim();
				else
					sValue = "";

				// A stored value of "none" becomes an empty string. Remove before Add lets a later
				// row or style replace an earlier value, because Hashtable.Add throws on a
				// duplicate key.
				if (sValue.CompareTo("none") == 0)
				{
					styleHash.Remove(sParm);
					styleHash.Add(sParm, "");
				}
				else
				{
					styleHash.Remove(sParm);
					styleHash.Add(sParm, sValue);
				}
			}

			myReader.Close();
		}//end FillHashWithStyle



		/// <summary>
		/// <para>This method returns the ID number of the built-in Serf style in the
		/// Style table of the database. Documents which do not specify another style
		/// by applying a finite value to the style parameter in the URL request will
		/// have the built-in Serf style applied.</para>
		/// </summary>
		///       
		///<param name = "userHash">
		///<para><c>The user hashtable containing database access information </c></para>
		///</param>
		///
		///<returns>
		///<para><c>The Serf default style ID.</c></para>
		///</returns> 
		public int GetSerfDefaultStyleID(Hashtable userHash)
		{
			int iStyle = 0;

			string sCommandText = "select StyleID from StyleIndex where Title = 'Serf Default Style'";
			object nStyle = this.SubmitSqlExecuteScalar(sCommandText, userHash);

			// If no row has the title 'Serf Default Style', 0 is returned and the caller skips the
			// default style.
			if (nStyle != null)
			   iStyle = (int)nStyle;

			return iStyle;

		}//end GetSerfDefaultStyleID



		/// <summary>
		/// <para>This procedure adds the element contained in the pre-processed format string
		/// to the supplied <c>ArrayList</c> object; the HTML directives apply to the
		/// sText argument.</para>
		/// </summary>
		///
		///<param name = "sColor">
		///<para><c>A specific color to be used in lieu of the color parameter</c></para>
		///</param>
		///
		///<param name = "iColor">
		///<para><c>A value indicating a text color for one of the 4 styles.</c> If
		///sColor is not ""</para>
		///</param>
		///
		///<param name = "userHash">
		///<para><c>A Hashtable object holding user settings as well as style settings</c></para>
		///</param>
		///
		///<param name = "sText">
		///<para><c>The HTML text</c></para>
		///</param>
		///
		///<param name ="bCenter">
		///<para><c>True if the text is to be centered, false otherwise</c>.</para>
		///</param>

		///<param name ="responseBodyArrayList">
		///<para><c>The ArrayList object being used to build the HTML response.</c>.</para>
		///</param>
		public void AppendHtmlText(
									String sColor,
									int iColor,
									Hashtable userHash,
									String sText,
									bool bCenter,
									ArrayList responseBodyArrayList
									)
		{
			// An explicit sColor takes precedence. Only when it is empty does iColor pick a style
			// colour from userHash. An unmatched iColor or a missing key leaves the colour empty
			// or null, and no font tag is written.
			if (sColor.Length == 0)
			{
				if (iColor == c.NOCOLOR)
				   sColor = "";
				else if (iColor == c.SCREENTEXTCOLOR)
					 sColor = (string)userHash["SCREENTEXTCOLOR"];
				else if (iColor == c.COL1TEXTCOLOR)
					 sColor = (string)userHash["Col1TextColor"];
				else if (iColor == c.COL2TEXTCOLOR)
					 sColor = (string)userHash["Col2TextColor"];
				else if (iColor == c.CONTROLSTEXTCOLOR)
					 sColor = (string)userHash["OptTextColor"];
			}

			string htmlText = "";

			if ((sColor != null) && (sColor.CompareTo("") != 0))
			{
				// Colours are stored without "#", so it is added here. "ff0000" and "#ff0000" both
				// give color="#ff0000".
				if (!sColor.StartsWith("#"))
				   sColor = "#" + sColor;
				htmlText = htmlText + "<font color=\"" + HttpUtility.HtmlEncode(sColor) + "\">";
			}

			if (bCenter)			
			    htmlText += "<center>";
			
			// Short output is written as one entry; 230 is the limit on the combined opening tags
			// and text. Longer text emits its opening tags as a separate entry and is then split
			// into lines.
			if (sText.Length + htmlText.Length  < 230)
			{
				htmlText += sText;

				if (bCenter)				   
					htmlText += "</center>";
				
				if ((sColor != null) && (sColor.CompareTo("") != 0))
				   htmlText += "</font>";
				
				htmlText += "\r";

				responseBodyArrayList.Add(htmlText);
				return;
			}
			else
			{
				if (htmlText.CompareTo("") != 0)
				{
					htmlText += "\r";
					responseBodyArrayList.Add(htmlText);
				}
			}



			//Start break up the sText into lines of fixed length.
			bool bDone = false;
			int iStringIndex = 0;
			int iLookAhead = 0;
			int iCR = 0;

			while (!bDone)
			{
				// Reset this at the top of the loop
				iLookAhead = iStringIndex + 72;

				// We're not supposed to look ahead any farther than the end of the string, so they
				// need to be reset if we are about to do so.
				if (iLookAhead > sText.Length)
				   iLookAhead = sText.Length;

				// Near the end iLookAhead is clamped to the length, so iSearchLength becomes 0 and
				// IndexOf finds no space. That sends the rest of the text to the final branch.
				int iSearchLength = sText.Length - iLookAhead;
				if (iSearchLength < 0)
				   iSearchLength = sText.Length - iStringIndex;

				// Look ahead a max of 72 spaces from where the old stringIndex was.  
				// Get the first space in that range.
				int iEnd = (sText).IndexOf(' ', iLookAhead, iSearchLength);

				// Look ahead to see if there is a CR within 255 characters.
				iCR = (sText).IndexOf((char)13, iStringIndex);
				// A carriage return found within 255 characters wins over the space cut. The line
				// ends just after the CR, and a following LF is skipped so it does not open the
				// next line.
				if ((iCR != -1) && (iCR - iStringIndex < 256))
				{
					iCR++;

					htmlText = (sText).Substring(iStringIndex, iCR - iStringIndex);
					responseBodyArrayList.Add(htmlText);

					// reset the string index to the first char after the newline
					iStringIndex = iCR;

					// skip over the newline character.
					if ((sText).IndexOf((char)10, iStringIndex) == iStringIndex)
					{
						iStringIndex++;
					}
				}
				// No more spaces, have to be the end of of the string!
				else if (iEnd == -1)
				{
					// Add the rest of the string in, and make sure to add in the linefeed
					// at the end again, since the string we pass in might have been
					// chopped off above because of the length restrictions within Brio!
					if (iStringIndex < sText.Length)
					{
						// The last piece gets a CR appended so every emitted line ends the same
						// way.
						htmlText = sText.Substring(iStringIndex) + (char)13;
						responseBodyArrayList.Add(htmlText);
					}
					// We're done now, so break the loop.
					bDone = true;
				}
				else if (sText.ToLower().StartsWith("<pre>"))
				{
					responseBodyArrayList.Add(sText);
					bDone = true;
				}
				else
				{
					// Need to add one char to include the chosen space.
					iEnd++;
					htmlText = sText.Substring(iStringIndex, iEnd - iStringIndex) + (char)13;
					responseBodyArrayList.Add(htmlText);
					// Set the new place to keep looking
					iStringIndex = iEnd;
				}

			}	//End While Loop to break string into lines
			//End break up the sText into lines of fixed length.

			if (bCenter)
			{
			   htmlText = "</center>" + (char)13;
			   responseBodyArrayList.Add(htmlText);
			}

			if ((sColor != null) && (sColor.CompareTo("") != 0))
			{
			   htmlText = "</font>" + (char)13;
			   responseBodyArrayList.Add(htmlText);
			}
		}//end AppendHtmlText



		/// <summary>
		/// <para>This procedure appends the specified text to an <c>ArrayList</c>
		/// object.</para>
		/// </summary>
		///
		///<param name = "sName">
		///<para><c>The text are name.</c></para>
		///</param>
		///
		///<param name = "iNumRows">
		///<para><c>Number of rows in the text area.</c></para>
		///</param>
		///
		///<param name = "iNumColumns">
		///<para><c>Number of columns in the text area.</c></para>
		///</param>
		///
		///<param name = "sText">
		///<para><c>The text to be displayed.</c></para>
		///</param>
		///
		///<param name = "bWrapPhysical">
		///<para><c>True if the text wraps; false if not.</c></para>
		///</param>
		///         
		///<param name = "bReplaceSpecial">
		///<para><c>True if the text contains special characters like
		///quotemarks that may need to be replaced with url-friendly
		///equivalents; false if not.</c></para>
		///</param>
		///<param name = "userHash">
		///<para><c>A Hashtable object holding user settings as well as style settings</c></para>
		///</param>
		///         
		///<param name ="responseBodyArrayList">
		///<para><c>The ArrayList object being used to build the HTML response.</c>.</para>
		///</param>
		public void AppendHtmlTextArea(
										String sName,
										int iNumRows,
										int iNumColumns,
										String sText,
										bool bWrapPhysical,
										bool bReplaceSpecial,
										Hashtable userHash,
										ArrayList responseBodyArrayList
		                              )
		{
			String sOut;

			sOut =  "<textarea name=\"" + sName + "\" rows=" + iNumRows +
                         " cols="     + iNumColumns;

			if (bWrapPhysical)
			   sOut = sOut + " wrap=physical";

			sOut = sOut + ">";

			// The text is HTML-encoded, so markup typed into it shows as text inside the textarea.
			if (sText!= null && sText.CompareTo("") != 0)
				sOut = sOut + HttpUtility.HtmlEncode(sText);
			sOut = sOut + "</textarea>" + (char)13;

			// When special codes are replaced, only the processed string is added; the raw sOut is
			// not.
			if (bReplaceSpecial)
			{
	            responseBodyArrayList
	            	.Add(ReplaceSerfSpecialCodesInText(
	            	                                        sOut,
	            	                                        userHash,
	            	                                        responseBodyArrayList));
	            return;
			}
			responseBodyArrayList.Add(sOut);
		}


		/// <summary>
		/// <para>This caters to the broken behavior of the system.Uri class.</para>
		/// </summary>
		///
		///<para>The need for this utility became apparent after researching
		///how the system.Uri class escapes certain characters, quotation marks
		///for example in text area fields on administration pages.</para>
		///
		///<param name = "sInput">
		///<para><c>The string to be processed.</c></para>
		///</param>
		///
		///<returns/>
		public string ConvertCriticalCharsToHtmlHexCodes( string sInput )
		{
			string sOut = "";

			if (sInput == null)
			   return sOut;

			int iDollarSignLocation;
			bool bDone = false;

			while (!bDone)
			{
				// Only the apostrophe is replaced, each one by "%27"; "it's" becomes "it%2527s"?
				// No: "it's" becomes "it%27s". A null input returns an empty string.
				iDollarSignLocation = sInput.IndexOf("'");

				if (iDollarSignLocation == -1)
				{
					sOut += sInput;
					bDone = true;
				}
				else
				{
					sOut += sInput.Substring( 0, iDollarSignLocation );
					sOut += "%27";

					sInput = sInput.Substring( iDollarSignLocation + 1 );
				}
			} // end while

			return sOut;
		} // end ConvertCriticalCharsToHtmlHexCodes




		/// <summary>
		/// <para>This procedure places the contents of a text file into the SERF database.</para>
		/// </summary>
		///
		///<param name = "sSourcePathFilename">
		///<para><c>The full path name of the file to be read.</c></para>
		///</param>
		///<param name = "bDeleteSourceFile">
		///<para><c>Wether or not the file is to be deleted after successful transfer to the database.</c></para>
		///</param>
		///<param name = "iType">
		///<para><c>The type of segmented text to be read.</c></para>
		///</param>
		///<param name = "intObjectID">
		///<para><c>The SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intSecondID">
		///<para><c>The second SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intThirdID">
		///<para><c>The third SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "sDateTime">
		///<para><c>The date time key field.</c></para>
		///</param>
		///<param name = "sParameter">
		///<para><c>The parameter key field.</c></para>
		///</param>
		///
		///<param name = "userHash">
		///<para><c>The user Hashtable.</c></para>
		///</param>
		///         
		///<param name = "responseBodyArrayList">
		///<para><c>The ArrayList object being used to build the HTML response.</c>.</para>
		///</param>
		public int PutFileIntoLongStringsTable(
												string sSourcePathFilename,
												bool bDeleteSourceFile,
												int iType,
												int intObjectID,
												int intSecondID,
												int intThirdID,
												string sDateTime,
												string sParameter,
												Hashtable userHash,
												ArrayList responseBodyArrayList)
		{
			FileStream fileStream;
			try
			{
				fileStream = new FileStream( sSourcePathFilename, FileMode.Open );
			}
			catch( IOException ioException )
			{
				string sLogMsg = ioException.ToString();
				this.AppendToSerfMonitorTable( sLogMsg );
				return 0;
			}

			StreamReader streamReader = new StreamReader( fileStream );

			// Existing segments for the same key are deleted before any new ones are inserted, so
			// a shorter text leaves no stale segments with higher numbers. If the file then fails
			// to read, the old text is already gone.
			this.DeleteLongStringFromLongStringsTable(
							   iType, intObjectID, intSecondID, intThirdID,
							   -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
							   sDateTime, sParameter, userHash,
							   responseBodyArrayList);

			int iCount = 0;
			bool bInsertsOk = true;
			bool bEof = false;
			int iNum		 = 0;
			String sBuffer   = "";
			do
			{
				try
				{
					iNum = streamReader.Read();
				} //end try
				catch( IOException ioException )
				{
					ioException.ToString();
					iNum = -1;
				}

				if (iNum == -1)
				{
					bEof = true;
				}
				else
				{
					if( ((char)iNum) == '\'' )
					   sBuffer += "%27";
					else
					   sBuffer += (char)iNum;


					// This test uses >= and fires at 220 characters, while
					// PutTextFileIntoLongStringsTable uses > and fires at 221, so the same file
					// splits at different points depending on which method stores it.
					if (sBuffer.Length >= (72 * 3 + 4))
					{
						iCount++;

						string sSaveTrim = "";
						// Trailing spaces are peeled off and carried into the next segment, so no
						// stored segment ends in a space unless the whole buffer was spaces. In
						// that case the spaces are stored as they are and nothing carries over,
						// because an empty segment would otherwise be written.
						while (sBuffer.EndsWith(" "))
						{
							sSaveTrim = sSaveTrim + " ";
							sBuffer = "" + sBuffer.Substring( 0, sBuffer.Length - 1 );
						}
						if (sBuffer.CompareTo("") == 0)
						{
							sBuffer = sSaveTrim;
							sSaveTrim = "";
						}

						// Segment numbers start at 1 and rise by one per insert. They are the only
						// ordering key for reassembling the text.
						bInsertsOk &= PutSegmentIntoLongStringsTable(
														iType,
														intObjectID,
														intSecondID,
														intThirdID,
														-1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
														sDateTime,
														sParameter,
														iCount,
														sBuffer,
														userHash,
														responseBodyArrayList);

						// The carried spaces start the next segment, so joining the segments in
						// order gives back the original text with each quote replaced by "%27".
						sBuffer =  sSaveTrim;
					}
				}
			}
			while (!bEof);

			streamReader.Close();
			// Whatever is left after end of file becomes the last segment. An empty file deletes
			// the old text and inserts no rows.
			if (sBuffer.CompareTo("") != 0)
			{
				iCount = iCount + 1;
				bInsertsOk &= this.PutSegmentIntoLongStringsTable(
													iType,
													intObjectID,
													intSecondID,
													intThirdID,
													-1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
													sDateTime,
													sParameter,
													iCount,
													sBuffer,
													userHash,
													responseBodyArrayList);
			}
			// The file is kept and 0 is returned when any segment insert failed.
			if (!bInsertsOk)
			   return 0;
			if (bDeleteSourceFile)
			   System.IO.File.Delete(sSourcePathFilename);
			return 1;
		}//end PutFileIntoLongStringsTable


		/// <summary>
		/// <para>This procedure is designed to delete a block of text from the LongStrings table
		/// with a variety of keys.</para>
		/// </summary>
		///
		///<param name = "iType">
		///<para><c>The type of segmented text to be read.</c></para>
		///</param>
		///<param name = "intObjectID">
		///<para><c>The SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intSecondID">
		///<para><c>The second SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intThirdID">
		///<para><c>The third SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intFourthID">
		///<para><c>The fourth SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intFifthID">
		///<para><c>The fifth SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "sDateTime">
		///<para><c>The date time key field.</c></para>
		///</param>
		///<param name = "sParm">
		///<para><c>The parameter key field.</c></para>
		///</param>
		///<param name = "userHash">
		///<para><c>The user Hashtable.</c></para>
		///</param>
		///         
		///<param name = "responseBodyArrayList">
		///<para><c>The ArrayList object being used to build the HTML response.</c>.</para>
		///</param>
		public void DeleteLongStringFromLongStringsTable(
														  int    iType,
														  int    intObjectID,
														  int    intSecondID,
														  int    intThirdID,
														  int    intFourthID,
														  int    intFifthID,
														  int    intSixthID,
														  int    intSeventhID,
														  int    intEighthID,
														  int    intNinthID,
														  int    intTenthID,
														  int    intEleventhID,
														  int    intTwelfthID,
														  int    intThirteenthID,
														  String sDateTime,
														  String sParm,
														  Hashtable userHash,
														  ArrayList responseBodyArrayList )
		{
			String sDelete = "";

			// The key columns differ per table, and unused ID arguments are ignored. An iType that
			// matches no branch submits an empty command.
			if (iType == c.EVENTSTRINGS)
			   sDelete = "delete from EventStrings where SyllabusID = " + intObjectID +
						 " and EventID = " + intSecondID;

			else if (iType == c.ANSWERSTRINGS)
				sDelete = "delete from AnswerStrings where SyllabusID = " + intObjectID +
						  " and EventID = " + intSecondID + " and UserID = " + intThirdID +
						  " and Attempt = " + intFourthID;

			else if (iType == c.COMMENTSTRINGS)
				sDelete = "delete from CommentStrings where SyllabusID = " + intObjectID +
						  " and EventID = " + intSecondID + " and UserID = " + intThirdID +
						  " and Attempt = " + intFourthID;

			else if (iType == c.CALENDARSTRINGS)
				sDelete = "delete from CalendarStrings where CalendarID = " + intObjectID +
						  " and DateTime = '" + QuoteSqlLiteral(sDateTime) + "'";

			else if (iType == c.USERCALENDARSTRINGS)
				sDelete = "delete from UserCalendarStrings where UserID = " + intObjectID +
						  " and DateTime = '" + QuoteSqlLiteral(sDateTime) + "'";
			else if( iType == c.DIAGNOSTICSTRINGS )
				sDelete = "delete from DiagnosticStrings where DiagnosisID = " + intObjectID +
				          " and StringType = " + intSecondID + "";


			else if (iType == c.STYLESTRINGS)
				sDelete = "delete from StyleStrings where StyleID = " + intObjectID +
						  " and Parameter = '" + QuoteSqlLiteral(sParm) + "'";

			else if (iType == c.TRANSSTRINGS)
				sDelete = "delete from TransStrings where TransID = " + intObjectID +
						  " and Parameter = '" + QuoteSqlLiteral(sParm) + "'";

			else if (iType == c.FORUMSTRINGS)
				sDelete = "delete from ForumStrings where ForumID = " + intObjectID +
						  " and TopicID = " + intSecondID + " and ResponseID = " +
						  intThirdID;

			else if (iType == c.ITEMSTRINGS)
				sDelete = "delete from ItemStrings where ItemID = " + intObjectID +
						  " and Position = " + intSecondID + " and StringType = " +
						  intThirdID;

			else if (iType == c.MODULESTRINGS)
				sDelete = "delete from ModuleStrings where ModuleID = " + intObjectID +
						  " and Section = " + intSecondID + " and StringType = " +
						  intThirdID;

			else if (iType == c.BACKPACKSTRINGS)
				sDelete = "delete from BackpackStrings where UserID = " + intObjectID +
						  " and DatasetID = " + intSecondID + " and VarID = " +
						  intThirdID;

			else if (iType == c.ITEMRESULTSTRINGS)
				sDelete = "delete from ItemResultStrings where " +
						  " ItemID = " + intObjectID +
						  " and ParameterID = " + intSecondID +
						  " and UserID = " + intThirdID +
						  " and ModuleID = " + intFourthID +
						  " and Section = " + intFifthID +
						  " and PoolID = " + intSixthID +
						  " and Position = " + intSeventhID +
						  " and Retry = " + intEighthID +
						  " and Round = " + intNinthID +
						  " and CourseID = " + intTenthID +
						  " and SyllabusID = " + intEleventhID +
						  " and EventID = " + intTwelfthID +
						  " and StringType = " + intThirteenthID ;


			this.SubmitSQLExecuteNonQuery( sDelete, userHash );

		} // end DeleteLongStringFromLongStringsTable

		/// <summary>
		/// <para>This procedure is designed to read the text segments for the LongStrings table
		/// from the source file.</para>
		/// </summary>
		///
		///<param name = "iType">
		///<para><c>The type of segmented text to be read.</c></para>
		///</param>
		///<param name = "intObjectID">
		///<para><c>The SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intSecondID">
		///<para><c>The second SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intThirdID">
		///<para><c>The third SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intFourthID">
		///<para><c>The fourth SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "intFifthID">
		///<para><c>The fifth SERF object ID to be used in the key.</c></para>
		///</param>
		///<param name = "sDateTime">
		///<para><c>The date time key field.</c></para>
		///</param>
		///<param name = "sParm">
		///<para><c>The parameter key field.</c></para>
		///</param>
		///<param name = "iSegment">
		///<para><c>The segment key field.</c></para>
		///</param>
		///<param name = "sText">
		///<para><c>The text to be inserted into the table.</c></para>
		///</param>
		///<param name = "userHash">
		///<para><c>The user Hashtable.</c></para>
		///</param>
		///         
		///<param name = "responseBodyArrayList">
		///<para><c>The ArrayList object being used to build the HTML response.</c>.</para>
		///</param>
		public bool PutSegmentIntoLongStringsTable(
													int    iType,
													int    intObjectID,
													int    intSecondID,
													int    intThirdID,
													int    intFourthID,
													int    intFifthID,
													int    intSixthID,
													int    intSeventhID,
													int    intEighthID,
													int    intNinthID,
													int    intTenthID,
													int    intEleventhID,
													int    intTwelfthID,
													int    intThirteenthID,
													String sDateTime,
													String sParm,
													int    iSegment,
													String sText,
													Hashtable userHash,
													ArrayList responseBodyArrayList)
		{
			string sCommandText = "";

			// Single quotes are doubled for every text value embedded in a SQL string literal. A
			// null text stays null and is joined as an empty string.
			sDateTime = QuoteSqlLiteral(sDateTime);
			sParm = QuoteSqlLiteral(sParm);
			sText = QuoteSqlLiteral(sText);

			if (iType == c.EVENTSTRINGS)
				sCommandText = "insert into EventStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + iSegment + ", '" + sText + "')";

			else if (iType == c.ANSWERSTRINGS)
				sCommandText = "insert into AnswerStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + intFourthID +
							   ", " + iSegment + ", '" + sText + "')";

			else if (iType == c.COMMENTSTRINGS)
				sCommandText = "insert into CommentStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + intFourthID +
							   ", " + iSegment + ", '" + sText + "')";

			else if (iType == c.CALENDARSTRINGS)
				sCommandText = "insert into CalendarStrings values (" + intObjectID + ", '" +
							   sDateTime + "', " + iSegment + ", '" + sText + "')";

			else if (iType == c.USERCALENDARSTRINGS)
				sCommandText = "insert into UserCalendarStrings values (" + intObjectID + ", '" +
							   sDateTime + "', " + iSegment + ", '" + sText + "')";

			else if (iType == c.STYLESTRINGS)
				sCommandText = "insert into StyleStrings values (" + intObjectID + ", '" + sParm +
							   "', " + iSegment + ", '" + sText + "')";

			else if (iType == c.TRANSSTRINGS)
				sCommandText = "insert into TransStrings values (" + intObjectID + ", '" + sParm +
							   "', " + iSegment + ", '" + sText + "')";

			else if (iType == c.FORUMSTRINGS)
				sCommandText = "insert into ForumStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + iSegment +
							   ", '" + sText + "')";

			else if (iType == c.ITEMSTRINGS)
				sCommandText = "insert into ItemStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + iSegment +
							   ", '" + sText + "')";

			else if (iType == c.MODULESTRINGS)
				sCommandText = "insert into ModuleStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + iSegment +
							   ", '" + sText + "')";

			else if (iType == c.BACKPACKSTRINGS)
				sCommandText = "insert into BackpackStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + iSegment +
							   ", '" + sText + "')";

			else if (iType == c.ITEMRESULTSTRINGS)
				sCommandText = "insert into ItemResultStrings values (" + intObjectID + ", " +
							   intSecondID + ", " + intThirdID + ", " + intFourthID + ", " +
							   intFifthID + ", " + intSixthID + ", " + intSeventhID + ", " +
							   intEighthID + ", " + intNinthID + ", " + intTenthID + ", " +
							   intEleventhID + ", " + intTwelfthID + ", " + intThirteenthID +
							   ", " + iSegment + ", '" + sText + "')";

			else if( iType == c.DIAGNOSTICSTRINGS )
				sCommandText = "insert into DiagnosticStrings values (" + intObjectID+", "+
				               intSecondID + ", " + iSegment + ", '" + sText + "')";

			int iStatus = this.SubmitSQLExecuteNonQuery( sCommandText, userHash );

			// A result of 0 is taken as a failed insert. An unknown iType leaves the command
			// empty, which is then submitted and reported the same way.
			if (iStatus == 0)
			{
				this.AppendHtmlTotalFeedbackMessage( "long string Insert Problem",
							 "A long string could not be inserted into the database.",
							 "Please report this problem to your Serf administrator.",
							 "",
							 "", userHash, responseBodyArrayList);
				return false;
			}

		   return true;
		} // end PutSegmentIntoLongStringsTable




		/// <summary>
		/// <para>This procedure reads text from a file and puts it into a LongStrings table</para>
		/// </summary>
		///
		///<param name = "sFilename">
		///<para><c>The text file to be read.</c></para>
		///</param>
		///<param name = "sSourcePathFilename">
		///<para><c>The full path and name of the text file to be read.</c></para>
		///</param>
		///         
		///<param name = "userHash">
		///<para><c>The user hashtable.</c></para>
		///</param>
		///         
		///<param name = "responseBodyArrayList">
		///<para><c>The ArrayList object being used to build the HTML response.</c>.</para>
		///</param>
		///<returns> 0 if unable to complete the task; 1 if task performed. </returns>
		public int PutTextFileIntoLongStringsTable(
												   string sFilename,
												   string sSourcePathFilename,
												   Hashtable userHash,
												   ArrayList responseBodyArrayList )
		{
			// Initialize variables
			int    iTableType = 0;

			int    iObjectID  = 0;
			int    iSecondID  = 0;
			int    iThirdID   = 0;

			string sObjectID  = "";
			string sSecondID  = "";
			string sThirdID   = "";

			string sDateTime  = "";
			string sParameter = "";

			string sBuffer    = "";
			string sErr       = "";


			// Pull the file name apart into useable variables
			int cutPoint1   = -1;
			int cutPoint2   = -1;
			int cutPoint3   = -1;


			// The table type and key are parsed from the file name, for example
			// "Syllabus12Event34.txt" gives object 12 and event 34. The check order matters:
			// "UserCalendar…" does not start with "Calendar", but any name starting with "Style"
			// or "Trans" is taken by those branches first.
			if (sFilename.StartsWith("Syllabus"))
			{
				cutPoint1 = sFilename.IndexOf("Event");
				cutPoint2 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1))
				{
					sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
					this.AppendToSerfMonitorTable( sErr );
					return 0;
				}
				else
				{
					// Types 1 to 6 are hard-coded here, while the Trans branch uses
					// c.TRANSSTRINGS. They must equal the c constants that Delete and PutSegment
					// compare against, or no SQL is built for them.
					iTableType = 1;

					// The substring offset 8 is the length of "Syllabus". The other branches use
					// 9, 10, 8, 12 and 5 for their own prefixes. A non-numeric ID makes
					// Convert.ToInt32 throw instead of returning 0.
					sObjectID = "" + sFilename.Substring(8, cutPoint1 - 8);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sSecondID = "" + sFilename.Substring(cutPoint1 + 5, cutPoint2 - (cutPoint1 + 5));
					iSecondID = System.Convert.ToInt32(sSecondID);
				} // end else
			}
			else if (sFilename.StartsWith("AnswerSyl"))
			{
				cutPoint1 = sFilename.IndexOf("Event");
				cutPoint2 = sFilename.IndexOf("User");
				cutPoint3 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1) || (cutPoint3 == -1))
				{
					sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
					this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
								   sErr, true, responseBodyArrayList);
					this.AppendToSerfMonitorTable( sErr );
					return 0;
				}
				else
				{
					iTableType = 2;

					sObjectID = "" + sFilename.Substring(9, cutPoint1 - 9);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sSecondID = "" + sFilename.Substring(cutPoint1 + 5, cutPoint2 - (cutPoint1 + 5));
					iSecondID = System.Convert.ToInt32(sSecondID);

					sThirdID = "" + sFilename.Substring(cutPoint2 + 4, cutPoint3 - (cutPoint2 + 4));
					iThirdID = System.Convert.ToInt32(sThirdID);
				} // end else
			}
			else if (sFilename.StartsWith("CommentSyl"))
			{
				cutPoint1 = sFilename.IndexOf("Event");
				cutPoint2 = sFilename.IndexOf("User");
				cutPoint3 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1) || (cutPoint3 == -1))
				{
					sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
					this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
								   sErr, true, responseBodyArrayList );
					this.AppendToSerfMonitorTable( sErr );
					return 0;
				}
				else
				{
					iTableType = 3;

					sObjectID = "" + sFilename.Substring(10, cutPoint1 - 10);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sSecondID = "" + sFilename.Substring(cutPoint1 + 5, cutPoint2 - (cutPoint1 + 5));
					iSecondID = System.Convert.ToInt32(sSecondID);

					sThirdID = "" + sFilename.Substring(cutPoint2 + 4, cutPoint3 - (cutPoint2 + 4));
					iThirdID = System.Convert.ToInt32(sThirdID);
				} // end else
			}
			else if (sFilename.StartsWith("Calendar"))
			{
				cutPoint1 = sFilename.IndexOf("Date");
				cutPoint2 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1))
				{
					// Names ending in ".bak" that cannot be parsed are skipped without a logged
					// error. Every such file still returns 0.
					if (!(sFilename.EndsWith(".bak")))
					{
						sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
						this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
									   sErr, true, responseBodyArrayList);
						this.AppendToSerfMonitorTable( sErr );
					}
					return 0;
				}
				else
				{
					iTableType = 4;

					sObjectID = "" + sFilename.Substring(8, cutPoint1 - 8);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sDateTime = "" + sFilename.Substring(cutPoint1 + 4, cutPoint2 - (cutPoint1 + 4));
				} // end else
			}
			else if (sFilename.StartsWith("UserCalendar"))
			{
				cutPoint1 = sFilename.IndexOf("Date");
				cutPoint2 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1))
				{
					if (!(sFilename.EndsWith(".bak")))
					{
						sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
						this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
									   sErr, true, responseBodyArrayList);
						this.AppendToSerfMonitorTable( sErr );
					}
					return 0;
				}
				else
				{
					iTableType = 5;

					sObjectID = "" + sFilename.Substring(12, cutPoint1 - 12);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sDateTime = "" + sFilename.Substring(cutPoint1 + 4, cutPoint2 - (cutPoint1 + 4));
				} // end else
			}
			else if (sFilename.StartsWith("Style"))
			{
				cutPoint1 = sFilename.IndexOf("Parm");
				cutPoint2 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1))
				{
					if (!(sFilename.EndsWith(".bak")))
					{
						sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
						this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
									   sErr, true, responseBodyArrayList);
						this.AppendToSerfMonitorTable( sErr );
					}
					return 0;
				}
				else
				{
					iTableType = 6;

					sObjectID = "" + sFilename.Substring(5, cutPoint1 - 5);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sParameter = "" + sFilename.Substring(cutPoint1 + 4, cutPoint2 - (cutPoint1 + 4));
				} // end else
			}
			else if (sFilename.StartsWith("Trans"))
			{
				cutPoint1 = sFilename.IndexOf("Parm");
				cutPoint2 = sFilename.IndexOf(".txt");

				if ((cutPoint1 == -1) || (cutPoint2 == -1))
				{
					if (!(sFilename.EndsWith(".bak")))
					{
						sErr = "An error occured in parsing to reroute the file " + sSourcePathFilename + ".";
						this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
									   sErr, true, responseBodyArrayList);
						this.AppendToSerfMonitorTable( sErr );
					}
					return 0;
				}
				else
				{
					iTableType = c.TRANSSTRINGS;

					sObjectID = "" + sFilename.Substring(5, cutPoint1 - 5);
					iObjectID = System.Convert.ToInt32(sObjectID);

					sParameter = "" + sFilename.Substring(cutPoint1 + 4, cutPoint2 - (cutPoint1 + 4));
				} // end else
			}

			else
			{
				// return error status => doing nothing
				return 0;
			}

			int iCount = 0;

			FileStream fileStream;
			try
			{
				fileStream = new FileStream( sSourcePathFilename, FileMode.Open );
			}
			catch( IOException ioException )
			{
				string sLogMsg = ioException.ToString();
				this.AppendToSerfMonitorTable( sLogMsg );
				return 0;
			}

			StreamReader streamReader = new StreamReader( fileStream );

			// Only three IDs come from the file name, so the remaining key fields are sent as -1.
			this.DeleteLongStringFromLongStringsTable(
							   iTableType, iObjectID, iSecondID, iThirdID, -1, -1, -1, -1, -1, -1, -1,
							   -1, -1, -1, sDateTime, sParameter, userHash, responseBodyArrayList);

			bool bEof = false;
			int iNum  = 0;

			do
			{
				try
				{
					iNum = streamReader.Read();
				} //end try
				catch( IOException ioException )
				{
					ioException.ToString();  // avoid unused variable warning
					iNum = -1;
				}

				if( iNum == -1 )
				{
					bEof = true;
				}
				else
				{
					if( ((char)iNum) == '\'' )
						sBuffer = sBuffer + "%27";

					else if( iNum == 0 )
						sBuffer = sBuffer + "\r\n";

					else
						sBuffer += (char)iNum;


					// A segment is written once the buffer passes 220 characters (72 * 3 + 4), so
					// each segment holds up to 221 characters before trailing spaces are moved
					// into the next one. A quote counts as three characters because it is stored
					// as "%27", so a segment can stop at 222 or 223 when the last character read
					// was a quote.
					if (sBuffer.Length > (72 * 3 + 4))
					{
						iCount = iCount + 1;

						String sSaveTrim = "";
						while( sBuffer.EndsWith(" ") )
						{
							sSaveTrim = sSaveTrim + " ";
							sBuffer = "" + sBuffer.Substring( 0, sBuffer.Length - 1 );
						}
						if (sBuffer.CompareTo("") == 0)
						{
							sBuffer = sSaveTrim;
							sSaveTrim = "";
						}
						this.PutSegmentIntoLongStringsTable( iTableType, iObjectID, iSecondID, iThirdID,
													-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, sDateTime, sParameter,
													iCount, sBuffer, userHash, responseBodyArrayList);

						sBuffer =  sSaveTrim;
					}
				}
			}
			while (!bEof);

			streamReader.Close();
			if (sBuffer.CompareTo("") != 0)
			{
				iCount = iCount + 1;
				this.PutSegmentIntoLongStringsTable( iTableType, iObjectID, iSecondID, iThirdID,
											-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, sDateTime, sParameter, iCount,
											sBuffer, userHash, responseBodyArrayList);
			}

			return 1;
		} // end PutTextFileIntoLongStringsTable


		/// <summary>
		/// <para>Doubles single quotes so that the text can be placed inside a SQL string literal.</para>
		/// </summary>
		private string QuoteSqlLiteral(string sText)
		{
			// A null input is returned as null, not as an empty string.
			if (sText == null)
			   return sText;
			return sText.Replace("'", "''");
		}

	} // end Utility class
}
