using System;
using System.IO;
using System.Data.SqlClient;
using System.Collections;
using System.Web;

namespace Serf
{
	public partial class Utility
	{
		#region date/time display/conversion

		//*************************************
		// convert a SERF date as a long value
		// to a printable date.  If the bTruncateYear
		// is true, the year will be 2 digits.
		// otherwise it will be 4 digits
		public String SerfDateString(long lTime, bool bTruncateYear,bool bDisplayTimeIfNotMidnight)
		{
			JavaDate jvdTime = new JavaDate(lTime);
			int intDayOfWeek;
			int intMonth;
			int intDate;
			int intYear;
			int intHours;
			int intMinutes;
			string sDOW = "";
			string sMonth = "";
			string sBeforeMidday;
			string sReturnString;

            intDayOfWeek = jvdTime.getDay();
            switch(intDayOfWeek)
            {
                case 0: sDOW = "Sun"; break;
                case 1: sDOW = "Mon"; break;
                case 2: sDOW = "Tue"; break;
                case 3: sDOW = "Wed"; break;
                case 4: sDOW = "Thu"; break;
                case 5: sDOW = "Fri"; break;
                case 6: sDOW = "Sat"; break;
                case 7: sDOW = "Sun"; break;
                default: break;
            }

            intMonth = jvdTime.getMonth();
            switch(intMonth)
            {
                case 0: sMonth = "Jan"; break;
                case 1: sMonth = "Feb"; break;
                case 2: sMonth = "Mar"; break;
                case 3: sMonth = "Apr"; break;
                case 4: sMonth = "May"; break;
                case 5: sMonth = "Jun"; break;
                case 6: sMonth = "Jul"; break;
                case 7: sMonth = "Aug"; break;
                case 8: sMonth = "Sep"; break;
                case 9: sMonth = "Oct"; break;
                case 10: sMonth = "Nov"; break;
                case 11: sMonth = "Dec"; break;
                default: break;
            }

            intDate = jvdTime.getDate();
            intYear = jvdTime.getYear();
            if(bTruncateYear == false)
            {
                intYear = intYear + 1900;
            }
            else
            {
                while(intYear >= 100)
                {
                    intYear = intYear - 100;
                }
            }
            sReturnString = "";
            if(intYear < 10)sReturnString = "0" + intYear;
            else sReturnString = "" + intYear;

            sReturnString = sDOW + " " + intDate + " " + sMonth + " " + sReturnString;

            if(bDisplayTimeIfNotMidnight == true)
            {
                intHours = jvdTime.getHours();	//gets 0 to 23
                intMinutes = jvdTime.getMinutes();	//gets 0 to 59
                sBeforeMidday = "am";
                if(intHours > 11)
                {
                    intHours = intHours - 12;
                    sBeforeMidday = "pm";
                }
                if(intHours == 0)intHours = 12;
                if(intHours != 12 || sBeforeMidday.CompareTo("am") != 0 || intMinutes != 0)
                {
                    sReturnString = sReturnString + " " + intHours + ":";
                    if(intMinutes < 10)sReturnString = sReturnString + "0";
                    sReturnString = sReturnString + intMinutes + " " + sBeforeMidday;
                }
            }

            return sReturnString;
		}

		#endregion

		#region miscellany

		//****************
		// see if access should be denied to this page (return true if denied)
		// do this by comparing the user's level to the max security level.
		public bool RefuseAccessAboveLevel(int iSecurityLevel,int iUserType,Hashtable userHash,ArrayList responseBodyArrayList)
		{
			if(iUserType <= iSecurityLevel)return false;
			AppendHtmlHeading("Access Denied to Secured Resource",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You do not have the level of access required to perform this operation:<p>",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"<p>Please inform your instructor.",true,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			return true;
		}

		#endregion

		#region utilities for ArrayList

		public int SumStringLengths(ArrayList ArrayList)
		{
			string sLine = "";
			int iSize = 0;
			for(int i=0;i < ArrayList.Count;i++)
			{
				sLine = (string)ArrayList[i];
				iSize = iSize + sLine.Length + 1;
			}
			return iSize;
		}

		//*******************
		// meant to be called to read through through a string sourced from an assignment
		// or from some other file, and substitute special codes which are valid for SERF
		// Currently, the codes are:
		// cd| = the CD value of the user
		public String ReplaceSerfSpecialCodesInText(String sSourceString,Hashtable userHash,ArrayList responseBodyArrayList)
		{
			int intUserID       = (int)userHash["ID"];
			int intCourseID     = (int)userHash["Course"];
			int intUserType     = (int)userHash["Type"];

			int intPosn1=0;
			string sMetafile=sSourceString;
			string sPart1=null;
			string sPart2=null;
			string sEndText=null;
			string sCD=(string)userHash["CD"];
			int iFLength = 0;

			//look for media metafiles here
			int intPosn=0;
			int sPosn1=0;
			int sPosn2=0;
			int sPosn3=-1;
			int sPosnLF=0;
			int sPosn4=0;

			while(intPosn != -1)
			{
				intPosn = sMetafile.ToLower().IndexOf("@metafile=");	//don't be case-sensitive
				sPosn4=-1;
				if(intPosn != -1)
				{
					sPosn4 = sMetafile.ToLower().IndexOf("@endmetafile",intPosn);
				}
				if(sPosn4 == -1) intPosn = -1;
				if(intPosn != -1)
				{
					sPosn1 = sMetafile.IndexOf(" ",intPosn);
					sPosn2 = sMetafile.IndexOf("\r",intPosn);
					sPosnLF = sMetafile.IndexOf("\n",intPosn);

					if(sPosn1 != -1)
					{
						sPosn3 = sPosn1;
					}
					else if(sPosn2 != -1)
					{
						sPosn3 = sPosn2;
					}
					else if(sPosnLF != -1)
					{
						sPosn3 = sPosnLF;
					}
					if(sPosn3 != -1)
					{
						// the earliest line break ends the file name
						if(sPosn2 != -1 && sPosn2 < sPosn3)
						{
							sPosn3 = sPosn2;
						}
						if(sPosnLF != -1 && sPosnLF < sPosn3)
						{
							sPosn3 = sPosnLF;
						}
					}
				}
				if(sPosn3 == -1 || sPosn3 >= sPosn4)intPosn = -1;
				if(intPosn != -1)
				{
					sPart1 =    ""+sMetafile.Substring(0,intPosn);
					sPart2 =    ""+sMetafile.Substring(intPosn+10,sPosn3 - (intPosn+10) );
					string sPart3 = ""+sMetafile.Substring(sPosn3,sPosn4-sPosn3);

					if(sPosn3 == sPosn2)
					{
						sPart3 = ""+sPart3.Substring(1);
						if(sPart3.StartsWith("\n"))
						{
							sPart3 = ""+sPart3.Substring(1);
						}
					}
					else if(sPosn3 == sPosnLF)
					{
						sPart3 = ""+sPart3.Substring(1);
					}
					//if text follows .ram in the name, cut the name after .ram
                    if(sPart2.ToLower().IndexOf(".ram") != -1 && sPart2.EndsWith(".ram") == false)
                    {
                        int iDotRamPosn = sPart2.ToLower().IndexOf(".ram");
                        int iFileStartPosn = sPart2.ToLower().IndexOf("file");
                        if(iFileStartPosn == -1) iFileStartPosn = iDotRamPosn+4;
                        string sFileThingy = sPart2.Substring(iFileStartPosn);
                        sPart3 = sFileThingy + sPart3;
                        sPart2 = sPart2.Substring(0,iDotRamPosn+4);
                    }


					intPosn1=0; iFLength = 2;
					if(sCD != null && sCD.Length > 1)
					{
						iFLength=3;
					}
					while(intPosn1 != -1)//replace all instances, not just the first instance
					{
						intPosn1 = sPart3.IndexOf("cd|");
						if(intPosn1 != -1)
						{
							string sBeforeCode = sPart3.Substring(0,intPosn1);
							string sAfterCode = sPart3.Substring(intPosn1+iFLength);
							sPart3 = sBeforeCode + sCD + sAfterCode;
						}
					}

					//replace the | after the CD value with a colon
					bool bDoneColon=(sCD == null || sCD.Length == 0);
					string sColon=sCD+"|";
					while(bDoneColon==false)
					{
						int iColonPosn = sPart3.IndexOf(sColon);
						if(iColonPosn == -1)
						{
							bDoneColon=true;
						}
						else
						{
							string cFirstPart = ""+sPart3.Substring(0,iColonPosn+sCD.Length);
							string cSecondPart = ""+sPart3.Substring(iColonPosn+sColon.Length);
							sPart3 = cFirstPart + ":" + cSecondPart;
						}
					}

					sEndText = ""+sMetafile.Substring(sPosn4+12);

					//now that we have all the parts we have to write the part1 as metafile filename
					bool bOutputResult=false;
					//get file in the course
					string sFileName=c.sSerfWebDirectory+"Course"+intCourseID+"/";
					//make subdirectory user
					sFileName=sFileName+"User"+intUserID+"/";
					//create the directory if needed
					System.IO.Directory.CreateDirectory(sFileName);
					sPart2 = sPart2.Substring(sPart2.LastIndexOfAny(new char[]{'/','\\'})+1);
					sFileName=sFileName+sPart2;

					//delete it
					if (File.Exists(sFileName))
					{
						File.Delete(sFileName);
					}
					// create a new file
					bOutputResult = PutStringToFile(sPart3,sFileName,userHash);
					if(bOutputResult == true)
					{
                        sMetafile = "" + sPart1+ "Serfweb/Course"+intCourseID+"/User"+intUserID+"/"+sPart2+sEndText;
					}
					else
					{
						string s="";
						if(intUserType < 5)
						{
							s="<b><i>Note to the Instructor:</i> A metafile syntax error has occurred.  Check the filename and make sure there is a space or a line feed after it.</b>";
							s = s + sSourceString;
						}
						else
						{
							s = sSourceString;
						}
						return s;
					}
				}
			}

			//non-priveliged users should not be able to put in stuff that screws up their page
			//so remove stuff between head tags
			if(c.bRemoveHeads)
			{

				int N_SEARCHING_HTML=1, N_SEARCHING_BEYOND_BAD_TAG=2, N_FOR_HEAD=4, N_BEYOND_TEXTAREA=3;
				int iCurrState = N_SEARCHING_BEYOND_BAD_TAG;
				string sCurrSource = sMetafile;
				string sReplaceSource = "";
				bool bDone = false;
				while(bDone == false)
				{
					if(iCurrState == N_SEARCHING_HTML)
					{
						int iNextPosn = sCurrSource.ToLower().IndexOf("</head>");
						if(iNextPosn == -1)
						{
							// don't bother copying data, we are just going to throw it away
							// because state 1 means just looking for the end of a head tag
							sCurrSource = "";
						}
						else
						{
							iCurrState = N_SEARCHING_BEYOND_BAD_TAG;
							sReplaceSource = sReplaceSource + sCurrSource.Substring(0,iNextPosn);
							sReplaceSource = sReplaceSource + sCurrSource.Substring(iNextPosn+7);
							sCurrSource = "";
						}
					}
					else if(iCurrState == N_SEARCHING_BEYOND_BAD_TAG)
					{
						int iNextPosn = sCurrSource.ToLower().IndexOf("<textarea");
						int iHeadPosn = sCurrSource.ToLower().IndexOf("<head>");
						if(iNextPosn != -1 && (iHeadPosn == -1 || iNextPosn < iHeadPosn))
						{
							// a <textarea tag was found, its contents are kept as they are
							iCurrState = N_BEYOND_TEXTAREA;
							int iTextareaEndPosn = sCurrSource.ToLower().IndexOf("</textarea>",iNextPosn);
							if(iTextareaEndPosn == -1)
							{
								//textarea is never closed so it escaped
								sReplaceSource = sReplaceSource + sCurrSource;
								sCurrSource = "";
							}
							else
							{
								//textarea is closed so we go back to searching
								sReplaceSource = sReplaceSource + sCurrSource.Substring(0,iTextareaEndPosn+11);
								iCurrState = N_SEARCHING_BEYOND_BAD_TAG;
								sCurrSource = sCurrSource.Substring(iTextareaEndPosn+11);
							}
						}
						else if(iHeadPosn != -1)
						{
							// a head was opened here, so skip until it is closed
							iCurrState = N_FOR_HEAD;
							sReplaceSource = sReplaceSource + sCurrSource.Substring(0,iHeadPosn);
							sCurrSource = sCurrSource.Substring(iHeadPosn+6);
						}
						else
						{
							// there is not textarea and there is no head, so add this to our result
							sReplaceSource = sReplaceSource + sCurrSource;
							sCurrSource = "";
						}
					}
					else if(iCurrState == N_FOR_HEAD)
					{
						int iNextPosn = sCurrSource.ToLower().IndexOf("</head>");
						if(iNextPosn == -1)
						{
							// don't bother copying data, we are just going to throw it away
							// because this state means just looking for the end of a head tag
							sCurrSource = "";
						}
						else
						{
							iCurrState = N_SEARCHING_BEYOND_BAD_TAG;
							// don't copy the first part, it has already been added
							// when we first found the <head>
							sCurrSource = sCurrSource.Substring(iNextPosn+7);
						}
					}
					else if(iCurrState == N_BEYOND_TEXTAREA)
					{
						int iNextPosn = sCurrSource.ToLower().IndexOf("</textarea>");
						if(iNextPosn == -1)
						{
							//textarea is open still so it escaped, getting the whole rest of the doc
							sReplaceSource = sReplaceSource + sCurrSource;
							sCurrSource = "";
						}
						else
						{
							//textarea is closed so we go back to searching
							sReplaceSource = sReplaceSource + sCurrSource.Substring(0,iNextPosn+11);
							// point to the next character after the closing tag and keep searching more heads
							iCurrState = N_SEARCHING_BEYOND_BAD_TAG;
							sCurrSource = sCurrSource.Substring(iNextPosn+11);
						}
					}
					// Done or not
					if(sCurrSource.Length == 0)
					{
						bDone = true;
					}
				}

				if(sReplaceSource.Length > 0)
				{
					sMetafile = sReplaceSource;
				}
			}

			//look for cd| stuff here
			intPosn1=0;

            String sText = sMetafile;
            sPart1 = null;
            sEndText = null;
            iFLength = 2;
            if (sCD != null && sCD.Length > 1)
            {
                iFLength = 3;
            }
            while (intPosn1 != -1)//replace all instances, not just the first instance
            {
                intPosn1 = sText.IndexOf("cd|");
                if (intPosn1 != -1)
                {
                    sPart1 = sText.Substring(0, intPosn1);
                    sEndText = sText.Substring(intPosn1 + iFLength);
                    sText = sPart1 + sCD + sEndText;
                }
            }

            return ConvertHtmlHexCodesToChars(sText, false);
		}

        public bool ReplaceSerfSpecialCodesInArrayList(ArrayList sSourceArrayList,Hashtable userHash,ArrayList responseBodyArrayList)
        {
	        int intUserID       = (int)userHash["ID"];
	        int intCourseID     = (int)userHash["Course"];
	        int intUserType     = (int)userHash["Type"];
	        string sCD=(string)userHash["CD"];

	        string sPart1 = null;
	        string sPart2 = null;
	        string sPart3 = null;
			string sCollectedMetafile=null;

			int intMyDoo;
	        int sPosn4=0;

			//look for metafiles which may span more than one chunk
			bool bDoneWithChunks=false;
			int iChunk=-1;
			while(bDoneWithChunks == false)
			{
				iChunk++;
				if(iChunk >= sSourceArrayList.Count)
				{
					bDoneWithChunks = true;
				}
				else
				{
					string sThisChunk=(string)sSourceArrayList[iChunk];
					intMyDoo = sThisChunk.ToLower().IndexOf("@metafile=");
					while(intMyDoo != -1)
					{
						sPart1 = ""+sThisChunk.Substring(0,intMyDoo);
						sPosn4 = -1;
						if(intMyDoo != -1)
						{
							sPosn4 = sThisChunk.ToLower().IndexOf("@endmetafile",intMyDoo);
						}
						if(sPosn4 != -1)
						{
							//yay we found an end in this chunk
							sCollectedMetafile = sCollectedMetafile +
								sThisChunk.Substring(intMyDoo,(sPosn4-intMyDoo)+12);
							sPart2 = sThisChunk.Substring(sPosn4+12);
							string sStopCode = "";
							ArrayList al = createMetafileMakeRepairsToForgiveBadSyntax(sCollectedMetafile,sPart1,sPart2,intCourseID,intUserID,intUserType,sCD,userHash,responseBodyArrayList);
							sPart1 = ""+(string)al[0];
							sStopCode = ""+(string)al[1];
							sPart2 = ""+(string)al[2];
							if(iChunk+1 < sSourceArrayList.Count)
							{
								//put the tail in front of the next chunk
								sThisChunk = sPart1 + sStopCode;
								sSourceArrayList[iChunk] = sThisChunk;
								string sNextChunk = (string)sSourceArrayList[iChunk+1];
								sSourceArrayList[iChunk+1] = sPart2 + "\r" + sNextChunk;
								iChunk++;
								sThisChunk = (string)sSourceArrayList[iChunk];
							}
							else
							{
								//there is no more chunks so add the tail back in
								sThisChunk = sPart1 + sStopCode + sPart2;
								sSourceArrayList[iChunk] = sThisChunk;
							}
							//reset the collected metafile, then look for more in this chunk
							sCollectedMetafile = "";
							if(sStopCode.StartsWith("Metafile syntax error"))
							{
								intMyDoo=-1;
								bDoneWithChunks=true;
							}
							else
							{
								sPosn4 = -1;
								intMyDoo = sThisChunk.ToLower().IndexOf("@metafile=");
							}
						}
						else
						{
							//aauugghhh looks like a multiple-chunk metafile someone wants us to
							//completely handle!
							//collect what we have so far, and keep only the head
							//in this ArrayList entry
							sCollectedMetafile = sCollectedMetafile + sThisChunk.Substring(intMyDoo);
							sSourceArrayList[iChunk] = sPart1;
							while(sPosn4 == -1) //until we have one
							{
								iChunk++;
								if(iChunk >= sSourceArrayList.Count)
								{
									//aaauugghhh never found the end
									bDoneWithChunks=true;
									sPosn4=0;
									intMyDoo=-1;
									bDoneWithChunks=true;
								}
								else
								{
									//keep adding stuff until we find an end tag
									sThisChunk = ""+sCollectedMetafile+ "\r"+ (string)sSourceArrayList[iChunk];
									sCollectedMetafile = "";
									sPosn4 = sThisChunk.ToLower().IndexOf("@endmetafile");
									if(sPosn4 == -1)
									{
										//not found yet so keep adding
										sCollectedMetafile = sThisChunk;
										sSourceArrayList[iChunk] = "";
									}
									else
									{
										//metafile created so add it and finish this chunk
										sPart2 = sThisChunk.Substring(0,sPosn4+12);
										sPart3 = sThisChunk.Substring(sPosn4+12);
										ArrayList al = createMetafileMakeRepairsToForgiveBadSyntax(sPart2,sPart1,sPart3,intCourseID,intUserID,intUserType,sCD,userHash,responseBodyArrayList);
										sPart1 = ""+(string)al[0];
										sPart2 = ""+(string)al[1];
										sPart3 = ""+(string)al[2];
										sThisChunk = sPart2 + sPart3;
										sSourceArrayList[iChunk] = sThisChunk;
										sCollectedMetafile = "";
										intMyDoo = sThisChunk.ToLower().IndexOf("@metafile=");
										if(sPart2.StartsWith("Metafile syntax error"))
										{
											intMyDoo=-1;
											bDoneWithChunks=true;
										}
									}
								}
							}
						}
					}
				}
			}

			//handle head error
			//OK. put your big brave knight armor on now because we handle the error of a
			//missing head tag the same way
			int intCheckForHead=-1;
			bool bDoneWithHead=false;
			iChunk=-1;
			while(bDoneWithHead == false)
			{
				iChunk++;
				if(iChunk >= sSourceArrayList.Count)
				{
					bDoneWithHead=true;
				}
				else
				{
					string sThisChunk = (string)sSourceArrayList[iChunk];
					intCheckForHead = sThisChunk.ToLower().IndexOf("<head>");
					while(intCheckForHead != -1)
					{
						//head found in this chunk, looking for end head in this chunk
						sPart1 = sThisChunk.Substring(0,intCheckForHead);
						sPosn4 = sThisChunk.ToLower().IndexOf("</head>");
						if(sPosn4 != -1)
						{
							//head closed in same chunk so keep everything but the head
							sPart2 = sThisChunk.Substring(sPosn4+7);
							sThisChunk = sPart1 + sPart2;
							sSourceArrayList[iChunk] = sThisChunk;
							intCheckForHead = sThisChunk.ToLower().IndexOf("<head>");
						}
						else
						{
							//lost head error
							//so there is no closing head tag  :-(
							sSourceArrayList[iChunk] = sPart1;
							while(sPosn4 == -1) //until we have one
							{
								iChunk++;
								if(iChunk >= sSourceArrayList.Count)
								{
									//aaauugghhh never found the end, so head has escaped to no end
									bDoneWithHead=true;
									sPosn4=0;
									intCheckForHead=-1;
								}
								else
								{
									//keep blanking stuff until we find an end tag
									sThisChunk = (string)sSourceArrayList[iChunk];
									sPosn4 = sThisChunk.ToLower().IndexOf("</head>");
									if(sPosn4 == -1)
									{
										sSourceArrayList[iChunk] = "";
									}
									else
									{
										//end tag found so keep what follows it and finish
										sPart3 = sThisChunk.Substring(sPosn4+1+6);
										sThisChunk = sPart3;
										sSourceArrayList[iChunk] = sThisChunk;
										intCheckForHead = -1;
										bDoneWithHead=true;
									}
								}
							}
						}
					}
				}
			}
			//arrow through the chunks replacing cd| codes, removing <html> and <body> tags
			// and converting escaped HTML characters that should be real
			for(int i=0;i < sSourceArrayList.Count;i++)
			{
				string sLine=(string)sSourceArrayList[i];
				string sPart4 = null;
				string sPart5 = null;
				int intMyChunkPosn=0;
				//look for cd| stuff here
				intMyChunkPosn=0;
				sPart4 = null;
				sPart5 = null;
				int iGLocalLength=2;
				if(sCD != null && sCD.Length > 1)
				{
					iGLocalLength = 3;
				}
				while(intMyChunkPosn != -1)//replace all instances, not just the first instance
				{
					intMyChunkPosn = sLine.IndexOf("cd|");
					if(intMyChunkPosn != -1)
					{
						sPart4 = sLine.Substring(0,intMyChunkPosn);
						sPart5 = sLine.Substring(intMyChunkPosn+iGLocalLength);
						sLine = sPart4 + sCD + sPart5;
					}
				}

				// replace the html,body tags
				sLine = ReplaceSubstringInString(sLine,"<html>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"</html>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"<body>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"</body>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"<HTML>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"</HTML>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"<BODY>","",userHash,responseBodyArrayList);
				sLine = ReplaceSubstringInString(sLine,"</BODY>","",userHash,responseBodyArrayList);

				// convert escaped HTML tags back to real characters
				sLine = ConvertHtmlHexCodesToChars(sLine, false);

				sSourceArrayList[i]=sLine;
			}

            return true;
        }

		// sHead and sTail bother me as names because they are really sHead and sRest
		public ArrayList createMetafileMakeRepairsToForgiveBadSyntax(
			string sMetafile,string sHead,string sTail,
			int intCourseID,int intUserID,int intUserType,string sCD,
			Hashtable userHash,ArrayList responseBodyArrayList)
		{
			ArrayList alResult = new ArrayList();
			string sSaveMetafile = sMetafile;
			sMetafile = ConvertHtmlHexCodesToChars(sMetafile, false);
			string sMetafileLink="";
			string sPart1="";
			int iLengthToReadThroughForMetafileCode;

			int intMyDoo = -1;
			int intReturnPosn = sMetafile.IndexOf("\r");
			int intNewlinePosn = sMetafile.IndexOf("\n");
			int intSpacePosn = sMetafile.IndexOf(" ");
			if(intReturnPosn != -1)
			{
				intMyDoo = intReturnPosn;
			}
			if(intNewlinePosn != -1)
			{
				if(intMyDoo == -1)
				{
					intMyDoo = intNewlinePosn;
				}
				else if(intNewlinePosn < intMyDoo)
				{
					intMyDoo = intNewlinePosn;
				}
			}
			if(intSpacePosn != -1)
			{
				if(intMyDoo == -1)
				{
					intMyDoo = intSpacePosn;
				}
				else if(intSpacePosn < intMyDoo)
				{
					intMyDoo = intSpacePosn;
				}
			}
			if(intMyDoo == -1)
			{
				intMyDoo = sMetafile.IndexOf(".ram");
				if(intMyDoo != -1)
				{
					intMyDoo = intMyDoo+4;
				}
			}
			if(intMyDoo == -1)
			{
				intMyDoo = 0;
				alResult.Add(sHead);
				alResult.Add("Metafile syntax error:"+ sSaveMetafile);
				alResult.Add(sTail);
				return alResult;
			}

			sPart1 = ""+sMetafile.Substring(10,intMyDoo-10);
			sMetafile = ""+sMetafile.Substring(intMyDoo+1,sMetafile.Length - (intMyDoo+1+12));
			iLengthToReadThroughForMetafileCode=2;
			if(sCD != null && sCD.Length > 1)
			{
				iLengthToReadThroughForMetafileCode=3;
			}
			while(intMyDoo != -1)//replace all instances, not just the first instance
			{
				intMyDoo = sMetafile.IndexOf("cd|");
				if(intMyDoo != -1)
				{
					string sPart2 = ""+sMetafile.Substring(0,intMyDoo);
					string sPart3 = ""+sMetafile.Substring(intMyDoo+iLengthToReadThroughForMetafileCode);
					sMetafile = sPart2 + sCD + sPart3;
				}
			}

			//replace the | after the CD value with a colon
			bool bDoneColon=(sCD == null || sCD.Length == 0);
			string sColon=sCD+"|";
			while(bDoneColon==false)
			{
				int iColonPosn = sMetafile.IndexOf(sColon);
				if(iColonPosn == -1)
				{
					bDoneColon=true;
				}
				else
				{
					string cFirstPart = ""+sMetafile.Substring(0,iColonPosn+sCD.Length);
					string cSecondPart = ""+sMetafile.Substring(iColonPosn+sColon.Length);
					sMetafile = cFirstPart + ":" + cSecondPart;
				}
			}

			//now that we have all the parts we have to write the part1 as metafile filename
			bool bOutputResult=false;

			//get file in the course
			string sFileName=c.sSerfWebDirectory+"Course"+intCourseID+"/";
			//make subdirectory user
			sFileName=sFileName+"User"+intUserID+"/";
			//create the directory if needed
			System.IO.Directory.CreateDirectory(sFileName);
			sPart1 = sPart1.Substring(sPart1.LastIndexOfAny(new char[]{'/','\\'})+1);
			sFileName=sFileName+sPart1;

			//delete it
			if (File.Exists(sFileName))
			{
				File.Delete(sFileName);
			}
			// create a new file
			bOutputResult = PutStringToFile(sMetafile,sFileName,userHash);
			if(bOutputResult == true)
			{
				sMetafileLink = "Serfweb/Course"+intCourseID+"/User"+intUserID+"/"+sPart1;
			}
			else
			{
				sMetafileLink = "Metafile syntax error:"+ sSaveMetafile;
			}

			// if the head still holds an end-of-metafile tag, keep only what follows it
			intMyDoo = sHead.ToLower().IndexOf("@endmetafile");
			if(intMyDoo != -1)
			{
				sHead = sHead.Substring(intMyDoo+12);
			}

			alResult.Add(sHead);
			alResult.Add(sMetafileLink);
			alResult.Add(sTail);

			return alResult;
		}

		public String ReplaceSubstringInString(String sSourceString,String sSubstring,String sReplacement,Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string sMetafile=sSourceString;
			string sPart1="";
			string sPart2="";
			int intPosn1=0;

			//replace all instances
			intPosn1=0;
			while(intPosn1 != -1)
			{
				intPosn1 = sMetafile.IndexOf(sSubstring);
				if(intPosn1 != -1)
				{
					sPart1 = sMetafile.Substring(0,intPosn1);
					sPart2 = sMetafile.Substring(intPosn1+sSubstring.Length);
					sMetafile = sPart1 + sReplacement + sPart2;
				}
			}

			return sMetafile;
		}

		public ArrayList ReplaceSubstringInStringFromCommaSeparatedListOfMultipleValues(
			String sSourceString,
			ArrayList sSqlCommandArrayList,
			String sSubstring,
			String sReplacement,
			Hashtable userHash,ArrayList responseBodyArrayList)
		{
			// thank goodness all sql queries are exactly the same except or the WHERE clause at the end.
			// since this is the case, we can just make a copy of the sql query at the end of the arraylist
			// as many times as needed, and do the substitution on Every copy made
			ArrayList ReturnArrayList=sSqlCommandArrayList;
			int iLastIndex=0;
			string sMetafile="";
			string sFirstPart="";
			string sSecondPart="";
			string sInsertThis="";
			bool bDone=false;
			int iCurrentIndex=0;
			while(bDone == false)
			{
				bool bDoSubstitution=false;
				sMetafile=sSourceString;
				iCurrentIndex++;
				// replacement, a comma-separated list...
				// lastIndex = for this replacement loop only
				// index = next comma posn
				// insertthis = the substring where everything before the comma in the list is
				int index = sReplacement.IndexOf(",",iLastIndex);
				if(index != -1)
				{
					sInsertThis = sReplacement.Substring(iLastIndex,index - iLastIndex);
					iLastIndex = index+1;
				}
				else
				{
					sInsertThis = sReplacement.Substring(iLastIndex);
					bDone=true;
				}
				//each value of the comma-separated list is substituted into its own copy
				//of the source string, and each copy is then added to the ArrayList
				int lastindex=0;
				while(lastindex != -1)
				{
					lastindex = sMetafile.IndexOf(sSubstring);
					if(lastindex != -1)
					{
						sFirstPart = sMetafile.Substring(0,lastindex);
						sSecondPart = sMetafile.Substring(lastindex+sSubstring.Length);
						sMetafile = sFirstPart + sInsertThis + sSecondPart;
						bDoSubstitution=true;
					}
				}
				//this whole exercise is only valid if we actually substituted values
				//if so, we have to either write this one over the top of the existing one (the only one anyway if currentindex 1)
				// or add it (to the last one created)
				if(bDoSubstitution==true)
				{
					if(iCurrentIndex == 1)
					{
						ReturnArrayList[ReturnArrayList.Count - 1] = sMetafile;
					}
					else
					{
						ReturnArrayList.Add(sMetafile);
					}
				}
			}

			return ReturnArrayList;
		}

		public void OutputIncludeFile(String sURL,Hashtable userHash,ArrayList responseBodyArrayList)
		{
			ArrayList Include = new ArrayList();
			bool bMustBePickedUpOnNextRevisit=false;
			string sDebug="";
			if(sURL.ToLower().StartsWith("http"))
			{
				ImportExport ie = new ImportExport();
				bMustBePickedUpOnNextRevisit = ie.getFileFromSocketIntoArrayList(false,sURL,Include,userHash,responseBodyArrayList);
			}
			else
			{
				bMustBePickedUpOnNextRevisit = GetFileIntoArrayList(sURL, Include);
			}

			if(bMustBePickedUpOnNextRevisit == false)
			{
				// see if we can give a good error message
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				sDebug = "Could not retrieve content to display here from the file:";
				AppendHtmlText("",c.COL2TEXTCOLOR,userHash,sDebug,true,responseBodyArrayList);
				AppendHtmlText("",c.COL2TEXTCOLOR,userHash,sURL,true,responseBodyArrayList);
				sDebug = "Please tell your instructor about this problem.";
				AppendHtmlText("",c.COL2TEXTCOLOR,userHash,sDebug,true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
				return;
			}
			// url/file
			ReplaceSerfSpecialCodesInArrayList(Include,userHash,responseBodyArrayList);
			// output the file
			for(int i=0;i < Include.Count;i++)
			{
				sDebug = (string)Include[i];
				AppendHtmlText("",c.COL2TEXTCOLOR,userHash,sDebug,false,responseBodyArrayList);
			}
		}

		#endregion

		#region handy goodies, misc front-end-ish stuff

		public void DisplayMonthDateYearFormControlForSmallDateTime(string sSeeder,string sPrefix,
			Hashtable userHash,ArrayList responseBodyArrayList)
		{
			int iSeedYear=-1;
			int iSeedMonth=-1;
			int iSeedDate=-1;
			int iFirstSlash = sSeeder.IndexOf("/");
			int iSecondSlash;
			if(iFirstSlash != -1)
			{
				iSecondSlash = sSeeder.IndexOf("/",iFirstSlash+1);
				if(iSecondSlash != -1)
				{
					iSeedMonth = System.Convert.ToInt16(sSeeder.Substring(0,iFirstSlash));
					iSeedDate = System.Convert.ToInt16(sSeeder.Substring(iFirstSlash + 1,iSecondSlash - (iFirstSlash+1)));
					iSeedYear = System.Convert.ToInt16(sSeeder.Substring(iSecondSlash+1,4));
				}
			}
			// year
			BeginHtmlDropdownMenu(sPrefix+"Year",1,responseBodyArrayList);
			AppendHtmlDropdownMenu("-1"," ",false,responseBodyArrayList);
			int i=0;
			for(i=1990;i <= Math.Max(DateTime.Now.Year,iSeedYear);i++)
			{
				if(i == iSeedYear)
				{
					AppendHtmlDropdownMenu(i+"",i+"",true,responseBodyArrayList);
				}
				else
				{
					AppendHtmlDropdownMenu(i+"",i+"",false,responseBodyArrayList);
				}

			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// month
			BeginHtmlDropdownMenu(sPrefix+"Month",1,responseBodyArrayList);
			AppendHtmlDropdownMenu("-1"," ",false,responseBodyArrayList);
			if(iSeedMonth == 1)
			{
				AppendHtmlDropdownMenu("1","January",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("1","January",false,responseBodyArrayList);
			}
			if(iSeedMonth == 2)
			{
				AppendHtmlDropdownMenu("2","February",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("2","February",false,responseBodyArrayList);
			}
			if(iSeedMonth == 3)
			{
				AppendHtmlDropdownMenu("3","March",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("3","March",false,responseBodyArrayList);
			}
			if(iSeedMonth == 4)
			{
				AppendHtmlDropdownMenu("4","April",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("4","April",false,responseBodyArrayList);
			}
			if(iSeedMonth == 5)
			{
				AppendHtmlDropdownMenu("5","May",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("5","May",false,responseBodyArrayList);
			}
			if(iSeedMonth == 6)
			{
				AppendHtmlDropdownMenu("6","June",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("6","June",false,responseBodyArrayList);
			}
			if(iSeedMonth == 7)
			{
				AppendHtmlDropdownMenu("7","July",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("7","July",false,responseBodyArrayList);
			}
			if(iSeedMonth == 8)
			{
				AppendHtmlDropdownMenu("8","August",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("8","August",false,responseBodyArrayList);
			}
			if(iSeedMonth == 9)
			{
				AppendHtmlDropdownMenu("9","September",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("9","September",false,responseBodyArrayList);
			}
			if(iSeedMonth == 10)
			{
				AppendHtmlDropdownMenu("10","October",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("10","October",false,responseBodyArrayList);
			}
			if(iSeedMonth == 11)
			{
				AppendHtmlDropdownMenu("11","November",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("11","November",false,responseBodyArrayList);
			}
			if(iSeedMonth == 12)
			{
				AppendHtmlDropdownMenu("12","December",true,responseBodyArrayList);
			}
			else
			{
				AppendHtmlDropdownMenu("12","December",false,responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// date
			BeginHtmlDropdownMenu(sPrefix+"Date",1,responseBodyArrayList);
			AppendHtmlDropdownMenu("-1"," ",false,responseBodyArrayList);
			for(i=1;i <= 31;i++)
			{
				if(i == iSeedDate)
				{
					AppendHtmlDropdownMenu(i+"",i+"",true,responseBodyArrayList);
				}
				else
				{
					AppendHtmlDropdownMenu(i+"",i+"",false,responseBodyArrayList);
				}
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		#endregion

		#region string manipulation miscellany

		public String ReplaceBackslashWithForwardSlash(String sSourceString)
		{
			int intNextPosn=0;
			string sOutcome=sSourceString;
			string sPart1=null;
			string sPart2=null;
			intNextPosn=0;
			while(intNextPosn != -1)
			{
				intNextPosn = sOutcome.IndexOf("\\");
				if(intNextPosn != -1)
				{
					sPart1 = sOutcome.Substring(0,intNextPosn);
					sPart2 = sOutcome.Substring(intNextPosn+1);
					sOutcome = sPart1 + "/" + sPart2;
				}
			}

			return sOutcome;
		}

		public String ReplaceSpaceWithPercentTwenty(String sSourceString)
		{
			int intNextPosn=0;
			string sOutcome=sSourceString;
			string sPart1=null;
			string sPart2=null;
			intNextPosn=0;
			while(intNextPosn != -1)
			{
				intNextPosn = sOutcome.IndexOf(" ");
				if(intNextPosn != -1)
				{
					sPart1 = sOutcome.Substring(0,intNextPosn);
					sPart2 = sOutcome.Substring(intNextPosn+1);
					sOutcome = sPart1 + "%20" + sPart2;
				}
			}

			return sOutcome;
		}

		//*******************
		/// <summary>
		/// Replaces "~~CRLF~~" with \r, "~~CR~~" with \r and  "~~LF~~" with \n 
		/// </summary>
		public String ReplaceCRLFCodeWithCRLF(String sSourceString,Hashtable userHash,ArrayList responseBodyArrayList)
		{
			int intNextPosn=0;
			string sOutcome=sSourceString;
			string sPart1=null;
			string sPart2=null;
			intNextPosn=0;
			while(intNextPosn != -1)
			{
				intNextPosn = sOutcome.IndexOf("~~CRLF~~");
				if(intNextPosn != -1)
				{
					sPart1 = ""+sOutcome.Substring(0,intNextPosn);
					sPart2 = ""+sOutcome.Substring(intNextPosn+8);
					sOutcome = ""+sPart1 + "\r" + sPart2;
				}
			}

			intNextPosn=0;
			while(intNextPosn != -1)
			{
				intNextPosn = sOutcome.IndexOf("~~CR~~");
				if(intNextPosn != -1)
				{
					sPart1 = ""+sOutcome.Substring(0,intNextPosn);
					sPart2 = ""+sOutcome.Substring(intNextPosn+6);
					sOutcome = ""+sPart1 + "\r" + sPart2;
				}
			}

			intNextPosn=0;
			while(intNextPosn != -1)
			{
				intNextPosn = sOutcome.IndexOf("~~LF~~");
				if(intNextPosn != -1)
				{
					sPart1 = ""+sOutcome.Substring(0,intNextPosn);
					sPart2 = ""+sOutcome.Substring(intNextPosn+6);
					sOutcome = ""+sPart1 + "\n" + sPart2;
				}
			}

			return sOutcome;
		}

		#endregion

		#region append html code to array list

		public void AppendHtmlCenterStartTag(ArrayList ArrayList)
		{
			ArrayList.Add("<center>\r");
		}

		public void AppendHtmlCenterStopTag(ArrayList ArrayList)
		{
			ArrayList.Add("</center>\r");
		}

		public void AppendHtmlNewParagraph(ArrayList ArrayList)
		{
			ArrayList.Add("<p>\r");
		}

		public void AppendHtmlBreak(ArrayList ArrayList)
		{
			ArrayList.Add("<br>\r");
		}

		#endregion

	} // utility class
} // Serf
