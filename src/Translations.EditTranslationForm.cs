//
//  TRANSLAT.cs
//  Serf
//
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;

namespace Serf {
    public partial class Translations : Utility {
        /// <summary>
        /// Builds the translation editor into responseBodyArrayList. A first form offers a dropdown
        /// of sections and posts to editTranslationSection. Then, for the chosen section, one
        /// separate form per translation key posts to changeTranslationParameter. Sections are
        /// numbered from 1 by counting the entries of c.iTransConstant equal to
        /// c.TRANS_NEW_SECTION, so sSection must be such a number as a string. When sKeyLastEdited
        /// is a key index rather than -1, it places a bookmark anchor before that key's form.
        /// </summary>
        public void displayGutsOfEditTranslationForm(string sTransID, string sSection,
                                                     string sKeyLastEdited,
                                                     Hashtable userHash,
                                                     ArrayList responseBodyArrayList)
        {
            string sCommand;
            string sGroupTitle;
            string sCellPadding;
            int iCellPadding;
            string sFillColor1;
            int j;
            string sTemp;
            string sText;
            string sKeyNumber;
            string sNewSectionTitle;
            string sNewSectionNumberStr;
            int iNewSectionNumber;
            bool bInBlock;
            // sCommand is reused in the bookmark link, so following the link reruns the same
            // command.
            sCommand        = (string)userHash["Command"];
            sGroupTitle    = GetTranslationTitle(sTransID, userHash, responseBodyArrayList);
            sCellPadding    =(string)userHash["ColCellPadding"];
            iCellPadding    = 0;
            // A missing or empty ColCellPadding leaves the padding at 0, while a non-numeric value
            // makes Convert.ToInt32 throw FormatException.
            if (sCellPadding!=null) {
                if (sCellPadding.CompareTo("")!=0) {
                    iCellPadding=System.Convert.ToInt32(sCellPadding);
                }
            }
            sFillColor1= (string)userHash["FillColor1"];
            BeginHtmlForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?editTranslationSection",
                          responseBodyArrayList);
            // TransID is posted along with the section choice, so the editor stays on the same
            // translation.
            AppendHtmlField(null,3,"TransID",sTransID,0,0,true,responseBodyArrayList);
            AppendHtmlHeading("Edit Translation",true,false,2,userHash,responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sGroupTitle,false),true,true,0,
                              userHash,responseBodyArrayList);
            AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",5,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                           "Translations consist of several sections of language substitutions."
                           ,true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                           "One of the sections is displayed below.  If you want to edit a different"
                           ,true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                           "section, use this menu to select the section of the translation to edit:"
                           ,true,responseBodyArrayList);
            BeginHtmlDropdownMenu("Section",1,responseBodyArrayList);
            bInBlock = false;
            iNewSectionNumber=0;
            // This first pass only builds the menu. Every section marker adds an option numbered
            // by its order, so markers at key indexes 0, 5 and 12 give options 1, 2 and 3, and the
            // option whose number equals sSection is marked selected.
            for (j=0;j<c.iTranslationKeyCount;j++) {
                if (c.iTransConstant[j]==c.TRANS_NEW_SECTION) {
                    sNewSectionTitle = c.sTransTitles[j];
                    iNewSectionNumber++;
                    sNewSectionNumberStr = ""+iNewSectionNumber;
                    bInBlock = false;
                    if (sSection!=null) {
                        if (sSection.Equals(sNewSectionNumberStr)) {
                            bInBlock = true;
                        }
                    }
                    AppendHtmlDropdownMenu(sNewSectionNumberStr,sNewSectionTitle,bInBlock,
                                           responseBodyArrayList);
                }
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                           "To go to that section, click the Edit button."
                           ,true,responseBodyArrayList);
            AppendHtmlSubmitButton("Edit",false,responseBodyArrayList);
            // A null or -1 sKeyLastEdited offers no jump link; -1 is also the value the
            // KeyLastEdited field of this form carries.
            if ((sKeyLastEdited!=null) && (!sKeyLastEdited.Equals("-1"))) {
                sText = "You can "
                    + "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?"+sCommand+"#bookmark\">move down quickly</a>"
                    + " to the entry you just edited.";
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,true,responseBodyArrayList);
            }
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            // The menu form posts KeyLastEdited as -1, which the check above treats as no recent
            // edit.
            AppendHtmlField(null,3,"KeyLastEdited","-1",0,0,true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            // The state is reset because the second pass recounts sections from scratch and uses
            // bInBlock differently, as a flag that the section heading has already been written.
            sNewSectionTitle="";
            sNewSectionNumberStr="";
            iNewSectionNumber=0;
            bInBlock = false;
            for (j=0;j<c.iTranslationKeyCount;j++) {
                if (c.iTransConstant[j]==c.TRANS_NEW_SECTION) {
                    sNewSectionTitle = c.sTransTitles[j];
                    iNewSectionNumber++;
                    sNewSectionNumberStr = ""+iNewSectionNumber;
                }
                // A key belongs to the nearest section marker before it. For example, with markers
                // at 0 and 5 and sSection "2", entries 5 onward up to the next marker match.
                // Entries before the first marker carry an empty number and match only an empty
                // sSection.
                if (sNewSectionNumberStr.Equals(sSection)) {
                    // The heading is written once, on the first matching entry, which for a
                    // numbered section is the marker itself.
                    if (!bInBlock) {
                        sText = "Section "+sSection+": "+sNewSectionTitle;
                        AppendHtmlHeading(sText,true,false,2,userHash,responseBodyArrayList);
                        bInBlock = true;
                    }
                    // Markers only supply the heading; every other key in the section gets its own
                    // form, whose KeyNumber is its index j in the key arrays.
                    if (c.iTransConstant[j]!=c.TRANS_NEW_SECTION) {
                        sKeyNumber = ""+j;
                        // The anchor goes just before the form of the key last edited, which is
                        // the target of the #bookmark link in the menu frame.
                        if ((sKeyLastEdited!=null)&&(sKeyLastEdited.Equals(sKeyNumber))) {
                            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                           "<a name=\"bookmark\"></a>",false,responseBodyArrayList);
                        }
                        BeginHtmlForm("post",true,"http://"+c.sMyIPAddress
                                      +"/Default.aspx?changeTranslationParameter",responseBodyArrayList);
                        BeginHtmlGenericFieldFrame(true,"580",7,userHash,responseBodyArrayList);
                        sText = "Default System Text:";
                        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,false,responseBodyArrayList);
                        BeginHtmlSizedTable(true,1,0,iCellPadding,0,"",sFillColor1,responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
                        sText = GetSerfDefaultText(c.iTransConstant[j]);
                        sText = "\""+sText+"\"";
                        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,false,responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList,true);
                        AppendHtmlTransparentSpacer(8,userHash,responseBodyArrayList);
                        sText = "Translation to Display Instead:";
                        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,false,responseBodyArrayList);
                        // A null lookup shows as an empty text area. The stored text is decoded
                        // with ConvertHtmlHexCodesToChars, which pairs with the
                        // ConvertCriticalCharsToHtmlHexCodes encoding applied when
                        // changeTranslationParameter inserts it.
                        sTemp = GetTranslatedStringFromTranslationsTable(c.iTransConstant[j],sTransID,
                                                                         userHash,responseBodyArrayList);
                        if (sTemp==null) {
                            sTemp="";
                        }
                        sTemp = ConvertHtmlHexCodesToChars(sTemp,false);
                        AppendHtmlTextArea("Text",5,70,sTemp,true,false,userHash,responseBodyArrayList);
                        AppendHtmlTransparentSpacer(8,userHash,responseBodyArrayList);
                        sText = "You must click the Change button to make your changes take effect.";
                        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,false,responseBodyArrayList);
                        AppendHtmlTransparentSpacer(8,userHash,responseBodyArrayList);
                        AppendHtmlSubmitButton("Change",false,responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                        // KeyNumber, Section and TransID go with each Change form; together with
                        // Text they are exactly the fields changeTranslationParameter reads.
                        AppendHtmlField(null,3,"KeyNumber",sKeyNumber,0,0,true,responseBodyArrayList);
                        AppendHtmlField(null,3,"Section",sSection,0,0,true,responseBodyArrayList);
                        AppendHtmlField(null,3,"TransID",sTransID,0,0,true,responseBodyArrayList);
                        ConcludeHtmlForm(true,responseBodyArrayList);
                    }
                }
            }
            AppendHtmlTransparentSpacer(14,userHash,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,
                                                 responseBodyArrayList);
        }	// end of function displayGutsOfEditTranslationForm

        /// <summary>
        /// Handles a Change post from the editor. It reads Text, KeyNumber, Section and TransID
        /// from the request stored in userHash, rejects missing or invalid values, checks that the
        /// user may edit the translation and verifies the HTML. It then deletes the key's old
        /// Translations and TransStrings rows and inserts the new text; text longer than 252
        /// characters moves to long-string storage, leaving only a ~~file~~ reference in the row.
        /// Each path either appends a feedback message and returns, or ends by showing the section
        /// again with the edited key bookmarked.
        /// </summary>
        public void changeTranslationParameter(Hashtable userHash,
                                               ArrayList responseBodyArrayList)
        {
            string sText;
            string sFeedback;
            string sSQL;
            HttpRequest httpRequest;
            string sParameter;
            string sKeyNumber;
            string sSection;
            string sTransID;
            int iTransID;
            int iType;
            int iID;
            int iCourse;
            int iKeyNumber;
            bool bNotOwner;
            string sErrorMessage;
            string sQuery;
            int lRet;
            object oResult;
            string sFile;

            sFeedback = "";
            sSQL = "Select * from TransIndex";
            // Get information from userHash that got it from the http (post or uri) collection or
            // other sources. If the request could not be supported, return an error message as
            // sFeedback, otherwise process the request and return a feedback message:
            httpRequest = (HttpRequest)userHash["HttpRequest"];
            sText = httpRequest["Text"];
            sKeyNumber = httpRequest["KeyNumber"];
            sSection   = httpRequest["Section"];
            sTransID   = httpRequest["TransID"];
            // sTransID is already a string, so ToString() returns it unchanged, and an empty value
            // is treated like a missing one.
            if ((sTransID == null)||sTransID.ToString().CompareTo("")==0) {
                AppendHtmlTotalFeedbackMessage("Translation Editor Problem",
                                               "The translation cannot be edited because no translation ID was provided."
                                               , "", "","",userHash,responseBodyArrayList);
                return;
            }
            // TryParse rejects anything that is not a 32-bit integer, such as 12a or 99999999999.
            // The value is then rebuilt from the parsed number, so 007 or +7 becomes 7 before it
            // reaches the SQL built from sTransID.
            if (!int.TryParse(sTransID, out iTransID)) {
                AppendHtmlTotalFeedbackMessage("Translation Editor Problem",
                                               "The translation cannot be edited because the translation ID is not valid."
                                               , "", "","",userHash,responseBodyArrayList);
                return;
            }
            sTransID = iTransID.ToString();
            if ((sSection == null)||sSection.ToString().CompareTo("")==0) {
                AppendHtmlTotalFeedbackMessage("Translation Editor Problem",
                                               "The translation cannot be edited because no section was provided."
                                               , "", "","",userHash,responseBodyArrayList);
                return;
            }
            // Only presence is checked here; the value is converted further down and must be a
            // valid index into c.sTransKeys.
            if ((sKeyNumber == null)||sKeyNumber.ToString().CompareTo("")==0) {
                AppendHtmlTotalFeedbackMessage("Translation Editor Problem",
                                               "The translation cannot be edited because no key number was provided."
                                               , "", "","",userHash,responseBodyArrayList);
                return;
            }
            // An empty Text passes this check and, further down, removes the key's translation
            // without inserting a new row.
            if (sText == null) {
                AppendHtmlTotalFeedbackMessage("Translation Editor Problem",
                                               "The translation cannot be edited because the text is null."
                                               , "", "","",userHash,responseBodyArrayList);
                return;
            }
            // Do not let teacher modify another teacher's translations:
            // and if modifying someone else's translated then test ID first:
            iType = (int)userHash["Type"];
            iID = (int)userHash["ID"];
            iCourse = (int)userHash["Course"];
            bNotOwner = true;
            sQuery = "select * from TransIndex where TransID = "+sTransID
                +" and OwnerID = "+iID;
            oResult = SubmitSqlExecuteScalar(sQuery,userHash);
            if (oResult!=null) {
                bNotOwner = false;
            }
            if (iType < 3) {
                bNotOwner=false;
            }
            if (IsUserTeamTeacherInCourse(iCourse,iID,userHash,responseBodyArrayList)) {
                // OK if modifying a team teacher's own translation or the instructor's:
                int iOwnerID;
                // If no TransIndex row is found, iOwnerID stays 0, and both checks below are then
                // made against owner ID 0.
                iOwnerID = 0;
                sQuery = "select OwnerID from TransIndex where TransID = "+sTransID;
                oResult = SubmitSqlExecuteScalar(sQuery,userHash);
                if (oResult!=null) {
                    iOwnerID = (int)oResult;
                }
                if (IsUserTeamTeacherInCourse(iCourse,iOwnerID,userHash,responseBodyArrayList)) {
                    bNotOwner=false;
                }
                int iInstructorID;
                iInstructorID = GetInstructorIDofCourse(iCourse,userHash,responseBodyArrayList);
                if (iInstructorID==iOwnerID) {
                    bNotOwner=false;
                }
            }
            if (bNotOwner) {
                AppendHtmlTotalFeedbackMessage("Translation Access Denied",
                                               "You may not edit this translation","because you do not own it."
                                               ,"If you think you should own it," , "consult with your Serf system staff."
                                               , userHash,responseBodyArrayList);
                return;
            }
            sErrorMessage = "";
            // For ~~file~~ text, the named file's contents are verified rather than the marker;
            // Substring(8) drops the 8-character prefix.
            if (sText.StartsWith("~~file~~")) {
                sFile = GetSerfTextFileIntoString(sText.Substring(8));
                sErrorMessage = VerifyHtmlInString(sFile,userHash,responseBodyArrayList);
            } else {
                sErrorMessage = VerifyHtmlInString(sText,userHash,responseBodyArrayList);
            }
            if (sErrorMessage!=null) {
                AppendHtmlTotalFeedbackMessage("Translation Not Accepted",
                                               "The translation was not inserted because the text contains a syntax error."
                                               ,"The error message reads as follows:",sErrorMessage,
                                               "Please press your browser's Back button "
                                               +"and correct this error."                    , userHash,responseBodyArrayList);
                return;
            }
            // Convert.ToInt32 throws on a non-numeric KeyNumber, and the array index throws for a
            // number outside c.sTransKeys.
            iKeyNumber = Convert.ToInt32(sKeyNumber);
            sParameter = c.sTransKeys[iKeyNumber];
            lRet = 0;
            // Both the short and the long tables are cleared for this TransID and parameter before
            // any insert, so the key keeps no earlier text alongside the new one.
            sQuery            ="delete from Translations where TransID = "+sTransID
                +" and Parameter = '"+sParameter+"'";
            lRet = SubmitSQLExecuteNonQuery(sQuery,userHash);
            sQuery            ="delete from TransStrings where TransID = "+sTransID
                +" and Parameter = '"+sParameter+"'";
            lRet = SubmitSQLExecuteNonQuery(sQuery,userHash);
            if (sText.CompareTo("")!=0) {
                // Up to 252 characters are stored inline. Longer text, for example 300 characters
                // for TransID 12 and parameter X, goes to the long-strings table, and the row
                // stores ~~file~~Trans12ParmX.txt instead.
                if (sText.Length > 252 ) {
                    // Delete any existing file, just in case:
                    DeleteLongStringFromLongStringsTable(c.TRANSSTRINGS,Convert.ToInt32(sTransID),0,0,
                                                         -1,-1,-1,-1,
                                                         -1,-1,-1,-1,
                                                         -1,-1,"",sParameter,
                                                         userHash, responseBodyArrayList);
                    
                    // Put the text description into a long string instead:
                    if (!PutStringIntoLongStringsTable(sText, c.TRANSSTRINGS,
                                                       Convert.ToInt32(sTransID),0,0,
                                                       -1,-1,-1,-1,
                                                       -1,-1,-1,-1,
                                                       -1,-1,"",sParameter,
                                                       userHash, responseBodyArrayList)) {
                        // A failed long-string write returns before the insert, so the key is left
                        // with no translation because the deletes above have already run.
                        AppendHtmlTotalFeedbackMessage("Store a Long String",
                                                       "A problem occurred recording the event.",
                                                       "The former long string could not be written to the long string table."
                                                       ,"Please tell your Serf administrator about this.", "",userHash,responseBodyArrayList);
                        return;
                    }
                    sText="~~file~~Trans"+sTransID+"Parm"+sParameter+".txt";
                }   // end if big
                // The parameter and the text have their critical characters converted to hex codes
                // before they are placed between single quotes; the editor form decodes the text
                // again for display.
                sSQL = "insert into Translations values ("+sTransID
                    +", '"+ConvertCriticalCharsToHtmlHexCodes(sParameter)
                    +"', '"+ConvertCriticalCharsToHtmlHexCodes(sText)
                    +"')";
                lRet = SubmitSQLExecuteNonQuery(sSQL,userHash);
                // An lRet of 0 is taken to mean no row was inserted; a message is shown, but the
                // form is still displayed again below.
                if (lRet==0) {
                    AppendHtmlHeading("Translation Parameter Not Modified",true,false,2,userHash,
                                             responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true,"",5,userHash,responseBodyArrayList);
                    sFeedback = "The style parameter "+sParameter+" was not modified due to an SQL problem.";
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sFeedback,true,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                             "Please report this to your Serf system staff.<p>",true,responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                }
            }
            // Passing sKeyNumber as sKeyLastEdited puts the bookmark anchor before the edited
            // key's form and offers the jump link to it.
            displayGutsOfEditTranslationForm(sTransID,sSection,sKeyNumber,
                                             userHash,responseBodyArrayList);
        }	// end of function changeTranslationParameter
    }   // end of class Translations
}   // end of namespace Serf
