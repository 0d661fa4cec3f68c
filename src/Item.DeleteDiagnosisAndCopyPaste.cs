/*
 * Handlers in the partial Item class for deleting a diagnosis, shifting diagnostic link values,
 * logging a diagnostic weight, and copying and pasting item elements. Copy and paste run in order:
 * displayCopyElementForm parses a dotted command and renders a form that posts to copyElement.
 * copyElement stores the item ID and start and stop positions in userHash and saves them through
 * RecordCopyAndPasteSettingsFromUserHash. pasteElement later reads the user's row from the
 * CopyPaste table and inserts each element into the target item. Item elements are loaded by
 * collectItemEntriesIntoArrayLists into six parallel lists, indexed by element position minus one,
 * and all output is appended as HTML to responseBodyArrayList.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Xml.Serialization;

namespace Serf
{
	public partial class Item : Utility
	{	
		/// <summary>
		/// Only DiagnosisID is validated, and it must parse as an int. A bad ID stops with a
		/// feedback message before the edit-rights check runs, while the other request values are
		/// used as given.
		/// </summary>
		public void deleteDiagnosis(Hashtable userHash, ArrayList responseBodyArrayList)
		{			
			HttpRequest r = (HttpRequest)userHash["HttpRequest"];
			string sDiagnosisID = r["DiagnosisID"];
			string sModuleID = r["ModuleID"];
			string sPosition =  r["Position"];
			string sEventID = r["EventID"];
			string sSyllabusID = r["SyllabusID"];
			int iDiagnosisID;
			if(sDiagnosisID == null ||sDiagnosisID.ToString().CompareTo("")==0 || !int.TryParse(sDiagnosisID,out iDiagnosisID))
			{
				AppendHtmlTotalFeedbackMessage("Diagnosis Not Deleted","The diagnosis cannot be deleted because required entries were invalid.","","","",userHash,responseBodyArrayList);			
				return;
			}
			Syllabus b = new Syllabus();
			// On refusal this returns with no output of its own, so any message to the user must
			// come from doesUserHaveRightToEditCurrentSyllabus.
			if(!b.doesUserHaveRightToEditCurrentSyllabus(userHash,responseBodyArrayList)) return;			
			string sDeletionQuery = "";
			int iNonQueryResult = 0;
			int iSyllabusID;
			// A missing or non-numeric SyllabusID leaves iSyllabusID at 0. Convert.ToInt32 gives 0
			// for a null EventID but throws on non-numeric text.
			int.TryParse(sSyllabusID,out iSyllabusID);
			int iEventID = Convert.ToInt32(sEventID);
			int iCurrentSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID,iEventID,userHash,responseBodyArrayList);
			// The position drops by up to two and never goes below zero: 5 becomes 3, 1 becomes 0,
			// 0 stays 0. The adjusted value is what goes into the links below.
			if(iCurrentSyllabusPosition>0) iCurrentSyllabusPosition--;
			if(iCurrentSyllabusPosition>0) iCurrentSyllabusPosition--;
			sDeletionQuery="delete from Diagnoses where DiagnosisID = "+iDiagnosisID;
			iNonQueryResult = SubmitSQLExecuteNonQuery(sDeletionQuery,userHash);			
			// Zero affected rows is treated as a failure, and that includes the case where no
			// diagnosis has this ID.
			if(iNonQueryResult == 0)
			{									
				AppendHtmlTotalFeedbackMessage("Diagnosis Not Deleted","The diagnosis could not be deleted due to a system problem.","Please inform your system administrator about this.","","",userHash,responseBodyArrayList);			
				return;
			}

			// Request values are HTML-encoded before going into link markup; the position is an
			// int and is inserted directly.
			string sModuleIDHtml = HttpUtility.HtmlEncode(sModuleID);
			string sEventIDHtml = HttpUtility.HtmlEncode(sEventID);
			string sSyllabusIDHtml = HttpUtility.HtmlEncode(sSyllabusID);
			string suggestionString = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?CreateDiagnosis>"+sModuleIDHtml+"."+iCurrentSyllabusPosition+"."+sEventIDHtml+"."+sSyllabusIDHtml+"\">create a diagnosis</a>, "; 
			suggestionString = suggestionString + "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditDiagnosis>"+sModuleIDHtml+"."+iCurrentSyllabusPosition+"."+sEventIDHtml+"."+sSyllabusIDHtml+"\">edit a diagnosis</a>,";
			// The module link orders its segments as event, module, syllabus, which differs from
			// the diagnosis links, and GetLowerCaseTypeOfModule supplies the link wording.
			string suggestionString2 = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditModule>"+sEventIDHtml+"."+sModuleIDHtml+"."+sSyllabusIDHtml+"\">return to the "+GetLowerCaseTypeOfModule(sModuleID,userHash,responseBodyArrayList)+"</a>";
			suggestionString2 = suggestionString2 + ", <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditSyllabus:"+iCurrentSyllabusPosition+"\">return to the syllabus</a>,";
				
			AppendHtmlTotalFeedbackMessage("Diagnosis Deleted","The diagnosis has been deleted.  Now you may",suggestionString,suggestionString2,"or scroll down for other options",userHash,responseBodyArrayList);						
		}
		

		/// <summary>
		/// Adds iAdjustmentAmount to the numeric Text of every kind-43 element whose value is
		/// greater than sPosition. For example, with position 4 and adjustment -1, a value of 6
		/// becomes 5 while a value of 4 is unchanged. Rows are matched by ItemID and Position equal
		/// to list index plus one, so the collected lists must be in position order starting at 1.
		/// </summary>
		public void renumberPositionValuesOfDiagnosticElements(string sItemID,string sPosition,int iAdjustmentAmount, Hashtable userHash,ArrayList responseBodyArrayList)
		{
			ArrayList kinds = new ArrayList();
			ArrayList parameters = new ArrayList();
			ArrayList stubs = new ArrayList();
			ArrayList poignants = new ArrayList();
			ArrayList dates = new ArrayList();
			ArrayList students = new ArrayList();

			collectItemEntriesIntoArrayLists(sItemID,kinds,parameters,students,dates,stubs,poignants,userHash,responseBodyArrayList);

			int iPositionSelected = Convert.ToInt32(sPosition);
			for(int i = 0; i < kinds.Count; i++)
			{
				int iKind =  (int)kinds[i];
				if(iKind == 43)
				{
					string sParameter =(string)parameters[i];
					// Convert.ToInt32 throws if a kind-43 parameter is not numeric text.
					int iParameter = Convert.ToInt32(sParameter);
					if(iParameter > iPositionSelected)
					{
						int iNewParameter = iParameter + iAdjustmentAmount;
						string sUpdateCommand = "update Items set Text = '"+iNewParameter+"' where ItemID = "+sItemID+" and Position = "+(i+1);
						int iNonQueryResult = SubmitSQLExecuteNonQuery(sUpdateCommand,userHash);
						// A failed update adds an error frame and the loop goes on to the
						// remaining elements, so a single call can show several frames.
						if(iNonQueryResult == 0)
						{
							AppendHtmlHeading("Problem Updating Diagnostic Link",true,false,2,userHash,responseBodyArrayList);			
							BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The diagnostic link could not be updated.",true,responseBodyArrayList);
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"This is not your fault.",true,responseBodyArrayList);
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please tell your Serf system administrator about this problem.",true,responseBodyArrayList);		
							ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);													
							AppendHtmlBreak(responseBodyArrayList);							
						}
					}
				}
			}
		}
			
		
		/// <summary>
		/// Inserts one DiagnosticResults row using positional values, so the argument order here
		/// must match the table's column order. sDiagnosisID, sItemID and sEventID are placed
		/// unquoted and so must hold numeric text, while the getTime value is stored quoted in the
		/// last column.
		/// </summary>
		public void recordWeightInDiagnosticResultsTable(int intUserID,string sDiagnosisID,int intDiagnosisWeight,string sItemID,
				int intParameterOfDiagnosedPosition,int intDiagnosticPosition,int intModuleID,
				int intSection, int intPoolID,int intPoolPosition,int intCourseID,int intSyllabusID,string sEventID,int intRetry, int intRound,Hashtable userHash,ArrayList responseBodyArrayList)
		{
			JavaDate d = new JavaDate();
			long lTimeOfRecord = d.getTime();
			
			string sInsertCommand = "";
			int iNonQueryResult = 0;
			sInsertCommand = "insert into DiagnosticResults values ("+intUserID+", "+sDiagnosisID+", "+intDiagnosisWeight+", "+sItemID+", "+intParameterOfDiagnosedPosition+", "+
							intDiagnosticPosition+", "+intModuleID+", "+intSection+", "+intPoolID+", "+intPoolPosition+", "+intCourseID+", "+intSyllabusID+", "+
							sEventID+", "+intRetry+", "+intRound+", '"+lTimeOfRecord+"')";			
			iNonQueryResult = SubmitSQLExecuteNonQuery(sInsertCommand,userHash);
			if(iNonQueryResult == 0)
			{
				AppendHtmlTotalFeedbackMessage("Diagnostic Weight Not Inserted","The sql command to insert the diagnostic weight failed.","Please report this problem to your Serf system staff.","","",userHash,responseBodyArrayList);			
				return;
			}						
		}
		
		/// <summary>
		/// The Command holds an 11-character prefix followed by eight dot-separated fields: item,
		/// position, event, syllabus, pool, pool position, module, and syllabus position (which
		/// runs to the end). For example, "5.2.9.4.0.0.7.3" after the prefix gives item 5, position
		/// 2 and syllabus position 3. With fewer than seven dots, IndexOf returns -1 and Substring
		/// throws.
		/// </summary>
		public void displayCopyElementForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string sCommand = (string)userHash["Command"];
			int i = sCommand.IndexOf(".");			
			string sItemID = ""+sCommand.Substring(11,(i - 11));
			int j = sCommand.IndexOf(".",i+1);			
			string sPosition = ""+sCommand.Substring(i+1,(j-(i+1)));
			int k = sCommand.IndexOf(".",j+1);			
			string sEventID = ""+sCommand.Substring(j+1,(k-(j+1)));
			int l = sCommand.IndexOf(".",k+1);			
			string sSyllabusID = ""+sCommand.Substring(k+1,(l-(k+1)));
			int m = sCommand.IndexOf(".",l+1);			
			string sPoolID = ""+sCommand.Substring(l+1,(m-(l+1)));
			int n = sCommand.IndexOf(".",m+1);			
			string sPoolPosition = ""+sCommand.Substring(m+1,(n-(m+1)));
			int o = sCommand.IndexOf(".",n+1);						
			string sModuleID = ""+sCommand.Substring(n+1,(o-(n+1)));
			string sSyllabusPosition = ""+sCommand.Substring(o+1);			
			string sMessage = "";
			ArrayList kinds = new ArrayList();
			ArrayList parameters = new ArrayList();
			ArrayList stubs = new ArrayList();
			ArrayList poignants = new ArrayList();
			ArrayList dates = new ArrayList();
			ArrayList students = new ArrayList();
			collectItemEntriesIntoArrayLists( sItemID,kinds, parameters,  students, dates,stubs,poignants,userHash,responseBodyArrayList);					
			int iPosition = Convert.ToInt32(sPosition);
			// A position beyond the last element returns to the item editor without showing the
			// copy form.
			if(iPosition > kinds.Count)
			{
				editItem(sEventID, sItemID,"",sSyllabusID,sPoolID,sPoolPosition,sModuleID,sSyllabusPosition,userHash,responseBodyArrayList);
				return;
			}
			BeginHtmlForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?copyElement",responseBodyArrayList);
			AppendHtmlHeading("Copy Test Item Element",true,false,2,userHash,responseBodyArrayList);			
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			sMessage = "You have asked to copy element "+sPosition+",";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
			int intKind = (int)kinds[(iPosition-1)];
			sMessage = "which is the "+getNameOfTestItemParameter(intKind,userHash,responseBodyArrayList).ToLower()+".";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"If you want to copy more than one element, use the",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"following menu to tell Serf how many elements to copy.",true,responseBodyArrayList);
			// The menu lists one option per element, from the chosen element to the last one. The
			// label count x - iPageBeginning + 2 makes the first option "Copy 1", so starting at
			// element 3 of 5 gives Copy 1 through Copy 3.
			int iPageBeginning = Convert.ToInt32(sPosition); 
			BeginHtmlDropdownMenu("Block",1,responseBodyArrayList);
			for(int x = (iPageBeginning - 1); x < kinds.Count; x++)
			{
				// The submitted value is the students entry of the last element in the block.
				// copyElement saves it as the stop position, and pasteElement reads it as a
				// 1-based element position.
				string sValue = ""+(int)students[x];
				string sContents = "Copy "+(x - iPageBeginning + 2)+" including item "+(int)students[x];
				int iKind = (int)kinds[x];
				int iDate = (int)dates[x];
				sContents = sContents + ": "+getNameOfTestItemParameter(iKind,userHash,responseBodyArrayList);
				string sParameter = (string)parameters[x];
				string stub = (string)stubs[x];
				sContents = sContents + getStubOfTestItemParameter(iKind,sParameter,iDate,stub,userHash,responseBodyArrayList);
				AppendHtmlDropdownMenu(sValue,sContents,false,responseBodyArrayList);				
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);			
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Press the Copy button when you're ready to make the copy.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Copy",false,responseBodyArrayList);
			// These fields carry the parsed command values to copyElement, which reads them from
			// the request under these same names.
			AppendHtmlField(null,3,"ItemID",sItemID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"Position",sPosition,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"EventID",sEventID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"SyllabusID",sSyllabusID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"PoolID",sPoolID,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"PoolPosition",sPoolPosition,0,0,false,responseBodyArrayList);
			AppendHtmlField(null,3,"ModuleID",sModuleID,0,0,false,responseBodyArrayList);			
			AppendHtmlField(null,3,"SyllabusPosition",sSyllabusPosition,0,0,false,responseBodyArrayList);			
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);						
			ConcludeHtmlForm(true,responseBodyArrayList);									
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}

		/// <summary>
		/// Requires ItemID, Position and Block. The remaining request values are only passed on to
		/// editItem, and Convert.ToInt32 throws if any of the three required values is non-numeric.
		/// </summary>
		public void copyElement(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			HttpRequest r = (HttpRequest)userHash["HttpRequest"];			
			string sBlock = r["Block"];
			string sItemID = r["ItemID"];
			string sPosition = r["Position"];
			string sEventID = r["EventID"];
			string sSyllabusID = r["SyllabusID"];
			string sPoolID = r["PoolID"];
			string sPoolPosition = r["PoolPosition"];
			string sModuleID = r["ModuleID"];
			string sSyllabusPosition = r["SyllabusPosition"];
			if(sItemID == null || sItemID.ToString().CompareTo("")==0 || sPosition == null || sPosition.ToString().CompareTo("")==0 || sBlock == null || sBlock.ToString().CompareTo("")==0)
			{				
				AppendHtmlTotalFeedbackMessage("Element Not Copied","The element was not moved because needed info was missing.","","","",userHash,responseBodyArrayList);			
				return;
			}		
			Syllabus b = new Syllabus();
			if(!b.doesUserHaveRightToEditCurrentSyllabus(userHash,responseBodyArrayList)) return;			
			int iPosition = Convert.ToInt32(sPosition);
			int iBlock = Convert.ToInt32(sBlock);
			int iItemID = Convert.ToInt32(sItemID);
			// Each key is removed before Add because Hashtable.Add throws when the key already
			// exists, so a second copy replaces the first.
			userHash.Remove("ItemCopyItemID");
			userHash.Add("ItemCopyItemID",iItemID);
			userHash.Remove("ItemCopyStartPosition");
			userHash.Add("ItemCopyStartPosition",iPosition);							userHash.Remove("ItemCopyStopPosition");
			userHash.Add("ItemCopyStopPosition",iBlock);
			// pasteElement reads the buffer from the CopyPaste table, not from userHash, so the
			// paste depends on this call saving the values.
			RecordCopyAndPasteSettingsFromUserHash(userHash,responseBodyArrayList);
			AppendHtmlHeading("Copy Succeeded",true,false,2,userHash,responseBodyArrayList);			
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			string sMessage = "The events you copied are in your Serf paste buffer.";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
			sMessage = "To paste them into a test item, click the Paste option";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
			sMessage = "at the spot in the item below where you want them pasted.";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
			sMessage = "If you're working on more than one test item, you can also";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
			sMessage = "choose to edit another item and paste them there.";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);			
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);						
			// Redraws the item editor below the confirmation, so the user can choose a Paste spot
			// right away.
			editItem(sEventID,sItemID,sPosition,sSyllabusID,sPoolID,sPoolPosition,sModuleID,sSyllabusPosition,userHash,responseBodyArrayList);
		}
		

		/// <summary>
		/// Uses the same eight fields as the copy form, but behind a 12-character prefix. Syllabus
		/// position here ends at a ninth dot, so the Command needs a trailing dot and any text
		/// after it is ignored.
		/// </summary>
		public void pasteElement(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			int iUserID = (int)userHash["ID"];
			string sCommand = (string)userHash["Command"];
			int i = sCommand.IndexOf(".");			
			string sItemID = ""+sCommand.Substring(12,(i - 12));
			int j = sCommand.IndexOf(".",i+1);			
			string sPosition = ""+sCommand.Substring(i+1,(j-(i+1)));
			int k = sCommand.IndexOf(".",j+1);			
			string sEventID = ""+sCommand.Substring(j+1,(k-(j+1)));
			int l = sCommand.IndexOf(".",k+1);			
			string sSyllabusID = ""+sCommand.Substring(k+1,(l-(k+1)));
			int m = sCommand.IndexOf(".",l+1);			
			string sPoolID = ""+sCommand.Substring(l+1,(m-(l+1)));
			int n = sCommand.IndexOf(".",m+1);			
			string sPoolPosition = ""+sCommand.Substring(m+1,(n-(m+1)));
			int o = sCommand.IndexOf(".",n+1);						
			string sModuleID = ""+sCommand.Substring(n+1,(o-(n+1)));
			int p = sCommand.IndexOf(".",o+1);
			string sSyllabusPosition = ""+sCommand.Substring(o+1,(p-(o+1)));			
			c.iUniqueUrlCreatorPasteElement++;
			string sImportedString = "";
			int iPosition = Convert.ToInt32(sPosition);			
			
			Syllabus b = new Syllabus();
			if(!b.doesUserHaveRightToEditCurrentSyllabus(userHash,responseBodyArrayList)) return;			
			string sCopyedItemID = "";
			string sCopyedStartPosition = "";
			string sCopyedStopPosition = "";			
			// Reads every CopyPaste row for this user, and the last row read wins. No rows leaves
			// the strings empty and leads to the message below, while a null reader returns with
			// no output.
			string sSelect = "Select * from CopyPaste where UserID = "+iUserID;
			SqlDataReader r = SubmitSqlExecuteReader(sSelect,true,userHash);
			if(r==null)
			{
				return;
			}
			while(r.Read())
			{
				sCopyedItemID = ""+(int)r["ItemCopyItemID"];
				sCopyedStartPosition = ""+(int)r["ItemCopyStartPosition"];
				sCopyedStopPosition = ""+(int)r["ItemCopyStopPosition"];
			}
			r.Close();
			if(sCopyedItemID.Length == 0 || sCopyedStartPosition.Length == 0 || sCopyedStopPosition.Length == 0)
			{
				AppendHtmlTotalFeedbackMessage("Copy Problem","The copy/paste buffer does not contain the info needed to complete your paste.","Try clicking your browser's Back button, and click the Copy option again.","If this problem happens again, please tell your system administrator.","This is not your fault.",userHash,responseBodyArrayList);
				return;
			}
			int iCopyedStartPosition = Convert.ToInt32(sCopyedStartPosition);
			int iCopyedStopPosition = Convert.ToInt32(sCopyedStopPosition);
			ArrayList kinds = new ArrayList();
			ArrayList parameters = new ArrayList();
			ArrayList stubs = new ArrayList();
			ArrayList poignants = new ArrayList();
			ArrayList dates = new ArrayList();
			ArrayList students = new ArrayList();
			// The source lists are collected once, before any insert, so pasting into the same
			// item does not change which elements are read.
			collectItemEntriesIntoArrayLists(sCopyedItemID,kinds, parameters,  students, dates,stubs,poignants,userHash,responseBodyArrayList);			
			int j2 = -1;
			// Copies source elements start through stop inclusive, in 1-based terms: start 2 and
			// stop 4 read indexes 1, 2 and 3. If stop is less than start, nothing is pasted.
			for(int x = (iCopyedStartPosition - 1); x < iCopyedStopPosition; x++)
			{ 
				j2++;
				int iKind = (int)kinds[x];
				string sKind = ""+iKind;
				string sParameter = (string)parameters[x];
				int intStudent = (int)students[x];
				sPosition = ""+intStudent;
				int intDate = (int)dates[x];
				string sDate = ""+intDate;
				string sStub = (string)stubs[x];
				string sPoignant = (string)poignants[x];				

				// A value stored as "~~file~~" plus a key is replaced by the text
				// GetSegmentsFromLongStringIntoString builds from the part after the 8-character
				// marker. As a result, the full text rather than the marker is passed to the
				// insert.
				if(sParameter.StartsWith("~~file~~"))
				{
					sImportedString = GetSegmentsFromLongStringIntoString(sParameter.Substring(8),false,userHash,responseBodyArrayList);
					sParameter = sImportedString;					
				}
				if(sStub.StartsWith("~~file~~"))
				{
					sImportedString = GetSegmentsFromLongStringIntoString(sStub.Substring(8),false,userHash,responseBodyArrayList);
					sStub = sImportedString;					
				}
				if(sPoignant.StartsWith("~~file~~"))
				{
					sImportedString = GetSegmentsFromLongStringIntoString(sPoignant.Substring(8),false,userHash,responseBodyArrayList);
					sPoignant = sImportedString;					
				}
				// Elements are inserted at consecutive positions from the target, so a target of 5
				// with three copied elements inserts at 5, 6 and 7.
				int iNewPosition = iPosition + j2;				
				// After the last pass this holds iNewPosition + j2; in the example above that is 7
				// + 2 = 9, and this is the position handed to editItem. If the loop does not run,
				// it keeps the position parsed from the Command.
				sPosition = ""+(iNewPosition+ j2);											
				doHeartOfInsertSpecificElement(sParameter,sDate,sStub,sPoignant,sKind,false,sItemID,iNewPosition.ToString(),sEventID,sSyllabusID,sPoolID,sPoolPosition,sModuleID,sSyllabusPosition,userHash,responseBodyArrayList);	
			}	
			// Shows the target item once all inserts are done.
			editItem(sEventID,sItemID,sPosition,sSyllabusID,sPoolID,sPoolPosition,sModuleID,sSyllabusPosition,userHash,responseBodyArrayList);			
		}
	}
}
