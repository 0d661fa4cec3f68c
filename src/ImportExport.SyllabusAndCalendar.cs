/*
 * Imports and exports syllabi and calendars as plain-text line lists. A syllabus export gathers
 * the syllabus events, then the modules, pools, items and diagnoses reachable from them, and
 * writes each as its own marked section in one file. A syllabus import splits such a file back
 * into those sections. It imports the syllabus first, then modules, pools, items and diagnoses in
 * that order, because each stage maps exported IDs to local IDs through paired lists filled while
 * the earlier stages run. The calendar methods check request fields and access level, create the
 * calendar's index row, and load or hand off the calendar's lines.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
namespace Serf
{
  public partial class ImportExport : Utility { 

    /// <summary>
    /// Splits the received lines into sections by their "serf exported" header lines, imports the
    /// syllabus section into syllabus intSyllabusID, and then rewrites the index row and imports
    /// the contents of each module, pool, item and diagnosis whose exported ID was referred to by
    /// an earlier stage. Returns an HTML string listing objects skipped because nothing referred to
    /// them, which is empty when every object was matched. Returns null when a header's type can't
    /// be found, an ID fails to parse, or an index update changes no rows; work done before that
    /// point stays in the tables.
    /// </summary>
    public string importSyllabusFromArrayListIntoTable(int intSyllabusID, 
      string sOwnerID, ArrayList receiveArrayList, Hashtable userHash, ArrayList responseBodyArrayList) { 
      string sReadString = "";
      string sMessage = "";
      string sSQLstring = "";
      int iResult = 0;
      // One list per object kind: syllabus lines collect directly in syllabusArrayList, while the
      // other four hold one inner line list per exported object.
      ArrayList syllabusArrayList = new ArrayList();
      ArrayList moduleArrayList = new ArrayList();
      ArrayList poolArrayList = new ArrayList();
      ArrayList itemArrayList = new ArrayList();
      ArrayList diagnosisArrayList = new ArrayList();
      // currentArrayList is the list that receives the line being read; it switches at each header
      // line.
      ArrayList currentArrayList = null;
      ArrayList currentObjectArrayList = null;
      // where should the object go
      int WORKBENCH = 0;
      int MODULE = 1;
      int POOL = 2;
      int ITEM = 3;
      int DIAGNOSIS = 4;
      // Codes 0 to 4 say which section a header line opens; -1 later marks a header naming no
      // known type.
      int workbenchWhere = WORKBENCH;
      int iIndex = 0;
      int iIndex2;
      int iIndex3;
      // find the start of the exported stuff
      int iStartIndex = findStartOfExportedObject(receiveArrayList);
      // -1 from findStartOfExportedObject means the file holds no recognisable start, so nothing
      // is imported.
      if (iStartIndex == -1) {
        sMessage = "First line of header invalid: " + sReadString;
        appendImportError(sMessage, userHash, responseBodyArrayList);
        return sMessage;
      } else {
        iIndex = iStartIndex;
        // sort the serialized objects into these arrays          
        while (iIndex < receiveArrayList.Count) {
          // Null entries are skipped, and they don't end the current section.
          sReadString = (string)receiveArrayList[iIndex];
          if (sReadString != null) {
            // does this line mark the start of an item in the file?
            if (sReadString.ToLower().IndexOf("serf exported") != -1) {
              // The type checks are case-sensitive and run in this order, so a later match
              // overrides an earlier one. For example, a header containing both "Item" and
              // "Diagnosis" is sorted as a diagnosis.
              workbenchWhere = -1;
              iIndex3 = sReadString.IndexOf("Syllabus");
              if (iIndex3 != -1) workbenchWhere = WORKBENCH;
              iIndex3 = sReadString.IndexOf("Module");
              if (iIndex3 != -1) workbenchWhere = MODULE;
              iIndex3 = sReadString.IndexOf("Pool");
              if (iIndex3 != -1) workbenchWhere = POOL;
              iIndex3 = sReadString.IndexOf("Item");
              if (iIndex3 != -1) workbenchWhere = ITEM;
              iIndex3 = sReadString.IndexOf("Diagnosis");
              if (iIndex3 != -1) workbenchWhere = DIAGNOSIS;
              // A header that names none of the five types stops the whole import, with a feedback
              // message and a null return.
              if (workbenchWhere == -1) {
                AppendHtmlTotalFeedbackMessage("Syllabus Not Imported",
                  "The receive mode could not be determined for the import type", sReadString, "", "", userHash,
                  responseBodyArrayList);
                return null;
              } else {
                // Every syllabus header feeds the same syllabus list, while each module, pool,
                // item or diagnosis header starts a fresh inner list. As a result, index 0 of each
                // inner list is always its header line.
                if (workbenchWhere == WORKBENCH) {
                  currentArrayList = syllabusArrayList;
                } else {
                  currentObjectArrayList = new ArrayList();
                  currentArrayList = currentObjectArrayList;
                  if (workbenchWhere == MODULE) {
                    moduleArrayList.Add(currentObjectArrayList);
                  }
                  else {
                    if (workbenchWhere == POOL) {                      
                      poolArrayList.Add(currentObjectArrayList);
                    }
                    else {
                      if (workbenchWhere == ITEM) {
                        itemArrayList.Add(currentObjectArrayList);
                      } else {
                        if (workbenchWhere == DIAGNOSIS) {
                          diagnosisArrayList.Add(currentObjectArrayList);
                        }
                      }
                    }
                  }
                }
              }                          
            }
            // The header line itself is stored too, so later parsing can read the exported ID and
            // type from element 0 and the title from element 2.
            currentArrayList.Add(sReadString);
          }
          iIndex++;
        }
      }
      // import syllabus
      ArrayList cacheExportedModuleIdArrayList = new ArrayList();
      // The lists form parallel pairs: position i of a cacheExported… list holds an ID from the
      // file, and position i of the matching cache… list holds the local ID it maps to. The
      // lookups below go by that shared index.
      ArrayList cacheModuleIdArrayList = new ArrayList();
      ArrayList cacheExportedItemIdArrayList = new ArrayList();
      ArrayList cacheItemIdArrayList = new ArrayList();  
      ArrayList cacheExportedPoolIdArrayList = new ArrayList();
      ArrayList cachePoolIdArrayList = new ArrayList();
      ArrayList moduleFileArrayList = new ArrayList();
      ArrayList itemFileArrayList = new ArrayList();
      ArrayList cacheExportedDiagnosisIdArrayList = new ArrayList();
      ArrayList cacheDiagnosisIdArrayList = new ArrayList();
      
      // The syllabus goes first because it is handed the module and item ID pairs. The module loop
      // below looks exported module IDs up in those pairs, and if they are still empty, every
      // module is reported as unreferenced.
      importFromArrayListIntoTable(intSyllabusID, true, syllabusArrayList, "Events", "Syllabus",
        cacheExportedModuleIdArrayList, cacheModuleIdArrayList, cacheExportedItemIdArrayList, cacheItemIdArrayList,     
        moduleFileArrayList, itemFileArrayList, null, null,
        null ,userHash, responseBodyArrayList);
      iIndex = 0;
      // Each module section gets its local ID from the syllabus-stage pairs; its index row is
      // updated and its contents are imported.
      for (; iIndex < moduleArrayList.Count; iIndex++) {
        currentArrayList = (ArrayList)moduleArrayList[iIndex];
        sReadString = (string)currentArrayList[0];
        // The ID runs from "ID=" to the next space, and the type starts six characters after that
        // space. For example, "... ID=12 Type=3" gives sExportedModuleId "12" and iModuleType 3.
        iIndex2 = sReadString.IndexOf("ID=");
        int iIndex4 = sReadString.IndexOf(" ",iIndex2);        
        string sExportedModuleId = "" + sReadString.Substring(iIndex2 + 3,iIndex4 - (iIndex2 + 3));
        string sModuleType = "" + sReadString.Substring(iIndex4 + 6);
        int iModuleType = Convert.ToInt32(sModuleType);
        // Element 2 is the title line, matching the order export writes: header, blank line, then
        // "     Title: ".
        sReadString = (string)currentArrayList[2];
        iIndex3 = sReadString.IndexOf("Title: ");
        string sTitle = "" + sReadString.Substring(iIndex3 + 7);
        bool bCacheLoopBreakOut = false;
        int iCacheIndex = 0;
        string sTemp = "";
        string sExistingId = "";        
        bool bFoundInCache = false;
        // Linear search of the exported-ID list. Despite its name, bFoundInCache becomes true when
        // the list is empty or runs out without a match. A match sets bCacheLoopBreakOut and takes
        // the local ID from the same position.
        while (!(bCacheLoopBreakOut || bFoundInCache)) {
          if (cacheExportedModuleIdArrayList.Count == 0) {
            bFoundInCache = true;
          } else {
            sTemp = (string)cacheExportedModuleIdArrayList[iCacheIndex];
            if (sTemp.CompareTo(sExportedModuleId) == 0) {
              bCacheLoopBreakOut = true;
              sExistingId = (string)cacheModuleIdArrayList[iCacheIndex];
            } else {              
              iCacheIndex++;
              if (iCacheIndex >= cacheExportedModuleIdArrayList.Count) {
                bFoundInCache = true;
              }            
            }
          }
        }
        // An exported module that no syllabus event mapped is not imported; only a note is
        // appended to the returned message.
        if (bFoundInCache) {
          sMessage += "<p>A module that was included along with this syllabus was not referred to on the syllabus and therefore was not imported.";
          sMessage = sMessage + " The ID of the module is " + sExportedModuleId + 
            " and its title is " + sTitle;
        } else {          
          JavaDate objectDate = new JavaDate();
          long lPresentTimeMsecs = objectDate.getTime();            
          int iOwnerId;
          int iExistingId;
          // Both the owner and the mapped local ID must be whole numbers before they are put into
          // the SQL text; if either fails, the import ends with null.
          if (!int.TryParse(sOwnerID, out iOwnerId) || !int.TryParse(sExistingId, out iExistingId)) {
            return null;
          }
          // Rewrites the owner, type, creation time and title of the already-mapped ModuleIndex
          // row. The time is milliseconds from JavaDate.getTime, stored as text.
          sSQLstring = "update ModuleIndex set OwnerID = " + iOwnerId 
            + ", ModuleType = " + iModuleType 
            + ", TimeCreated = '" + lPresentTimeMsecs.ToString() 
            + "', Title = '" + ConvertCriticalCharsToHtmlHexCodes(
            ReplaceCRLFCodeWithCRLF(sTitle,userHash, responseBodyArrayList));
          sSQLstring = sSQLstring + "' where ModuleID = " + iExistingId;
          iResult = SubmitSQLExecuteNonQuery(sSQLstring, userHash);
          // Zero rows changed means the mapped module row wasn't there, and the rest of the import
          // is abandoned.
          if (iResult == 0) {
            return null;
          } else {
            int iModuleId = Convert.ToInt32(sExistingId);
            string sExamType = "Exam";
            // The module type picks the label passed to the line importer: "Strand", "Survey" or
            // "Diagnostic" for the matching constants, and "Exam" for any other type.
            if (iModuleType == c.MODULE_TYPE_STRAND) {
              sExamType = "Strand";
            } else {
              if (iModuleType == c.MODULE_TYPE_SURVEY) {
                sExamType = "Survey";
              } else{
                if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
                  sExamType = "Diagnostic";
                }
              }
            }
            // Importing the module's lines is handed the pool ID pairs, which the pool loop below
            // searches next.
            importFromArrayListIntoTable(iModuleId, false, currentArrayList,
              "Modules", sExamType, cacheExportedPoolIdArrayList, cachePoolIdArrayList, null, null, null,
              null, sTitle, null, null, userHash, responseBodyArrayList);
          }
        }
      }      
      iIndex = 0;
      // Pools are matched through the pairs gathered during the module stage, so a pool reachable
      // only from an unmatched module is reported as unreferenced.
      for (; iIndex < poolArrayList.Count; iIndex++) {
        currentArrayList = (ArrayList)poolArrayList[iIndex];
        sReadString = (string)currentArrayList[0];
        iIndex2 = sReadString.IndexOf("ID=");
        // Unlike module headers, the pool ID is everything after "ID=" to the end of the line.
        string sExportedPoolId = "" + sReadString.Substring(iIndex2 + 3);
        sReadString = (string)currentArrayList[2];    
        iIndex3 = sReadString.IndexOf("Title: ");
        string sTitle = "" + sReadString.Substring(iIndex3 + 7);
        bool bCacheLoopBreakOut = false;
        int iCacheIndex = 0;
        string sTemp = "";
        bool bFoundInCache = false;
        string sExistingId = "";
        while (!(bCacheLoopBreakOut || bFoundInCache)) {
          if (cacheExportedPoolIdArrayList.Count == 0) {
            bFoundInCache = true;
          } else {
            sTemp = (string)cacheExportedPoolIdArrayList[iCacheIndex];
            if (sTemp.CompareTo(sExportedPoolId) == 0) {
              bCacheLoopBreakOut = true;
              sExistingId = (string)cachePoolIdArrayList[iCacheIndex];
            } else {              
              iCacheIndex++;
              if (iCacheIndex >= cacheExportedPoolIdArrayList.Count) {
                bFoundInCache = true;
              }            
            }
          }
        }        
        if (bFoundInCache) {
          sMessage += "<p>A pool that was included along with this syllabus was not referred to on a module on the syllabus and therefore was not imported.";
          sMessage = sMessage + " The ID of the pool is " + sExportedPoolId + 
            " and its title is " + sTitle;
        } else {          
          JavaDate objectDate = new JavaDate();
          long lPresentTimeMsecs = objectDate.getTime();                      
          int iOwnerId;
          int iExistingId;
          if (!int.TryParse(sOwnerID, out iOwnerId) || !int.TryParse(sExistingId, out iExistingId)) {
            return null;
          }
          sSQLstring = "update PoolIndex set OwnerID = " + iOwnerId 
            + ", TimeCreated = '" + lPresentTimeMsecs.ToString() 
            + "', Title = '" + ConvertCriticalCharsToHtmlHexCodes(
              ReplaceCRLFCodeWithCRLF(sTitle,userHash, responseBodyArrayList));
          sSQLstring = sSQLstring + "' where PoolID = " + iExistingId;
          iResult = SubmitSQLExecuteNonQuery(sSQLstring, userHash);
          if (iResult == 0) {
            return null;
          } else {
            // The pool's index row is always rewritten, but its lines are imported only when the
            // section holds more than six lines.
            if (currentArrayList.Count > 6) {
              int iPoolId = Convert.ToInt32(sExistingId);
              importFromArrayListIntoTable(iPoolId, false, currentArrayList,
                "Pools", "Pool", cacheExportedItemIdArrayList, cacheItemIdArrayList, null, null, null,
                null, sTitle, null, null, userHash, responseBodyArrayList);
            }
          }
        }
      }      
      iIndex = 0;
      // Items are matched through the item pairs filled by the syllabus and pool stages.
      for (; iIndex < itemArrayList.Count; iIndex++) {
        currentArrayList = (ArrayList)itemArrayList[iIndex];      
        sReadString = (string)currentArrayList[0];
        // In an item header, "Type=" comes before "ID=". For example, "... Type=2 ID=40" gives
        // sItemType "2" and sExportedItemId "40".
        iIndex2 = sReadString.IndexOf("Type=");
        int iIndex4 = sReadString.IndexOf(" ",iIndex2);
        string sItemType = "" + sReadString.Substring(iIndex2 + 5,iIndex4 - (iIndex2 + 5));
        iIndex2 = sReadString.IndexOf("ID=");
        string sExportedItemId = "" + sReadString.Substring(iIndex2 + 3);        
        sReadString = (string)currentArrayList[2];    
        iIndex3 = sReadString.IndexOf("Title: ");
        string sTitle = "" + sReadString.Substring(iIndex3 + 7);
        bool bCacheLoopBreakOut = false;
        int iCacheIndex = 0;
        string sTemp = "";
        bool bFoundInCache = false;
        string sExistingId = "";
        while (!(bCacheLoopBreakOut || bFoundInCache)) {
          if (cacheExportedItemIdArrayList.Count == 0) {
            bFoundInCache = true;
          } else {
            sTemp = (string)cacheExportedItemIdArrayList[iCacheIndex];
            if (sTemp.CompareTo(sExportedItemId) == 0) {
              bCacheLoopBreakOut = true;
              sExistingId = (string)cacheItemIdArrayList[iCacheIndex];
            } else {              
              iCacheIndex++;
              if (iCacheIndex >= cacheExportedItemIdArrayList.Count) {
                bFoundInCache = true;
              }            
            }
          }
        }
        if (bFoundInCache) {
          sMessage += "<p>A test item that was included along with this syllabus was not referred to on the syllabus or one of its modules and therefore was not imported.";
          sMessage = sMessage + " The ID of the test item is " + sExportedItemId + 
            " and its title is " + sTitle;
        } else {
          JavaDate objectDate = new JavaDate();
          long lPresentTimeMsecs = objectDate.getTime();                      
          int iItemType;
          if (!int.TryParse(sItemType, out iItemType)) {
            return null;
          }
          int iOwnerId;
          int iExistingId;
          if (!int.TryParse(sOwnerID, out iOwnerId) || !int.TryParse(sExistingId, out iExistingId)) {
            return null;
          }
          sSQLstring = "update ItemIndex set OwnerID = " + iOwnerId 
            + ", Category = " + iItemType 
            + ", TimeCreated = '" + lPresentTimeMsecs.ToString() 
            + "', Title = '" + ConvertCriticalCharsToHtmlHexCodes(
            ReplaceCRLFCodeWithCRLF(sTitle,userHash, responseBodyArrayList));
          sSQLstring = sSQLstring + "' where ItemID = " + iExistingId;
          iResult = SubmitSQLExecuteNonQuery(sSQLstring, userHash);
          if (iResult == 0) {
            return null;
          } else {
            int iItemId = Convert.ToInt32(sExistingId);              
            // Besides the diagnosis ID pairs for the next stage, the item importer is given the
            // module ID pairs and the module and item file lists from the syllabus stage.
            importFromArrayListIntoTable(iItemId, false, currentArrayList,
              "Items", "TestItem", cacheExportedDiagnosisIdArrayList, cacheDiagnosisIdArrayList,
              cacheExportedModuleIdArrayList, cacheModuleIdArrayList, moduleFileArrayList,
              itemFileArrayList, sTitle, null, null, userHash, responseBodyArrayList);
          }
        }
      }      
      iIndex = 0;
      // Diagnoses are matched through the pairs built in the item stage. No title is read, so the
      // skip note only gives the ID.
      for (; iIndex < diagnosisArrayList.Count; iIndex++) {
        currentArrayList = (ArrayList)diagnosisArrayList[iIndex];
        sReadString = (string)currentArrayList[0];
        iIndex2 = sReadString.IndexOf("ID=");
        string sExportedDiagnosisId = "" + sReadString.Substring(iIndex2 + 3);
        bool bCacheLoopBreakOut = false;
        int iCacheIndex = 0;
        string sTemp = "";
        bool bFoundInCache = false;
        string sExistingId = "";
        while (!(bCacheLoopBreakOut || bFoundInCache)) {
          if (cacheExportedDiagnosisIdArrayList.Count == 0) {
            bFoundInCache = true;
          } else {
            sTemp = (string)cacheExportedDiagnosisIdArrayList[iCacheIndex];
            if (sTemp.CompareTo(sExportedDiagnosisId) == 0) {
              bCacheLoopBreakOut = true;
              sExistingId = (string)cacheDiagnosisIdArrayList[iCacheIndex];
            } else {              
              iCacheIndex++;
              if (iCacheIndex >= cacheExportedDiagnosisIdArrayList.Count) {
                bFoundInCache = true;
              }            
            }
          }
        }        
        if (bFoundInCache) {
          sMessage += "<p>A diagnosis that was included along with this syllabus was not referred to on the syllabus or one of its modules or items and therefore was not imported.";
          sMessage = sMessage + " The ID of the diagnosis is " + sExportedDiagnosisId + ".";
        } else {
          int iDiagnosisId = Convert.ToInt32(sExistingId);
          JavaDate objectDate = new JavaDate();
          long lPresentTimeMsecs = objectDate.getTime();
          // There is no index update here. The owner ID and the current time go to the line
          // importer as arguments instead.
          importFromArrayListIntoTable(iDiagnosisId, false, currentArrayList,
            "Diagnoses", "Diagnosis", null, null, null, 
             null, null, null,
             "", sOwnerID, lPresentTimeMsecs.ToString()
             ,userHash, responseBodyArrayList);
        }
      }      
      // The message holds a "<p>"-prefixed note for each skipped object, or is empty when all were
      // matched.
      return sMessage;
    }       
    
    /// <summary>
    /// Reads SyllabusID from the request, reports a blank field, and otherwise passes the ID on for
    /// export.
    /// </summary>
    public void exportSyllabus(Hashtable userHash, ArrayList responseBodyArrayList) {      
      HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
      string sSyllabusId = Request["SyllabusID"];
      bool bIncompleteFieldEntry = false;
      if ((sSyllabusId == null) || (sSyllabusId.Length == 0)) {
        bIncompleteFieldEntry = true;
      }
      if (bIncompleteFieldEntry) {
        AppendHtmlTotalFeedbackMessage("Export a Syllabus",
          "You left a field blank on the Export Syllabus page.", "The syllabus cannot be exported.", "", "", userHash, 
          responseBodyArrayList);
        return;
      }
      exportSpecificSyllabus(sSyllabusId.ToString(), userHash, responseBodyArrayList);
    }
    
    /// <summary>
    /// Writes the syllabus events and every module, pool, item and diagnosis reachable from them
    /// into one text file for the current user and course. The file uses the section layout the
    /// import method parses.
    /// </summary>
    public void exportSpecificSyllabus(string sSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList) {
      HttpContext httpContext = (HttpContext)userHash["HttpContext"];            
      int iLevel = (int)userHash["Level"];                    
      int iUserId = (int)userHash["ID"];
      int iCourseId = (int)userHash["Course"];                       
      string sSQLstring = null;
      string sTemp = null;
      string sSyllabusTitle = "";
      int iSyllabusId = Convert.ToInt32(sSyllabusID);
      int iSyllabusOwnerId = -1;      
      sTemp = "";
      // If no row matches, the owner stays -1 and the title stays empty, so only the level and
      // team-teacher checks below can allow the export.
      sSQLstring = "select OwnerID, Title from Syllabi where SyllabusID = " + iSyllabusId;      
      SqlDataReader reader = SubmitSqlExecuteReader(sSQLstring, true, userHash);
      if (reader != null) {
        if (reader.Read()) {               
          iSyllabusOwnerId = (int)reader["OwnerID"];          
          sSyllabusTitle = (string)reader["Title"];
          if (sSyllabusTitle != null) {
            sSyllabusTitle = sSyllabusTitle.Trim();
          } else {
            sSyllabusTitle = "";
          }
        }
        reader.Close();
      }
      bool bAllowExport = false;
      // Users below level 3 may export any syllabus. Others may do so only if they own it or are
      // team teachers in their current course.
      if (iLevel < 3) {
        bAllowExport = true;
      } else{
        if (iSyllabusOwnerId == iUserId) {
          bAllowExport = true;
        } else{
          if (IsUserTeamTeacherInCourse(iCourseId, iUserId, userHash, responseBodyArrayList)) {
            bAllowExport = true;
          }
        }
      }
      if (!bAllowExport) {
        AppendHtmlTotalFeedbackMessage("Export a Syllabus",
          "You cannot export this syllabus because you do not own it.", "Contact your Serf system staff if you want to become",
          "authorized to export this syllabus.", "", userHash, 
          responseBodyArrayList);
        return;
      }            
      ArrayList eventIdArrayList = null;
      ArrayList eventTypeArrayList = null;
      ArrayList eventHeadingArrayList = null;      
      ArrayList trackingArrayList = null;
      ArrayList weightArrayList = null;
      ArrayList deadlineArrayList = null;
      ArrayList textArrayList = null;
      ArrayList columnsArrayList = null;
      ArrayList formattingArrayList = null;
      ArrayList galleryArrayList = null;
      Syllabus syllabus = new Syllabus();            
      // The event ID list decides whether the syllabus is in the cache; if it isn't, the whole
      // syllabus is loaded, and the other lists are then read on the assumption they were cached
      // with it.
      if (httpContext.Cache["Syllabus" + iSyllabusId + "EventEventIDArrayList"] != null) {
        eventIdArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "EventEventIDArrayList"];
      } else{
        syllabus.loadSyllabusIntoCache(true, iSyllabusId, userHash, responseBodyArrayList);
        eventIdArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "EventEventIDArrayList"];
      }
      // These lists run parallel to the event ID list: position i in each holds a field of the
      // i-th event.
      eventTypeArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "EventTypeArrayList"];
      eventHeadingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "EventHeadingArrayList"];
      trackingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "TrackingArrayList"];
      weightArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "WeightArrayList"];
      deadlineArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "DeadlineArrayList"];
      textArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "TextArrayList"];
      columnsArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "ColumnsArrayList"];
      formattingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "FormattingArrayList"];
      galleryArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusId + "GalleryArrayList"];      
      ArrayList moduleArrayList = new ArrayList();
      ArrayList poolArrayList = new ArrayList();
      ArrayList itemArrayList = new ArrayList();
      ArrayList diagnosisArrayList = new ArrayList();
      ArrayList outputFileArrayList = new ArrayList();      
      // Lines end with a carriage return alone (char 13). The first line is the header that the
      // importer's "serf exported" and "Syllabus" checks look for.
      sTemp = @"Serf Exported Syllabus" + (char)13;
      outputFileArrayList.Add(sTemp);
      outputFileArrayList.Add(@"" + (char)13);               
      string sLabel = "     Title: ";      
      sTemp = ConvertHtmlHexCodesToChars(sSyllabusTitle, false);      
      AppendHtmlStringForExport(sTemp, sLabel, outputFileArrayList, userHash); 
      // The syllabus section always gets the fixed value 12 here; each event then writes its own
      // Columns value.
      sTemp = "   Columns: " + 12 + (char)13;
      outputFileArrayList.Add(sTemp);
      outputFileArrayList.Add(@"" + (char)13);      
      int iIndex = 0;      
      int iEventId;
      int iEventType;      
      string sEventHeading;      
      int iTracking;
      int iWeight;
      int iDeadline;      
      int iColumns;
      int iFormatting;
      int iGallery;      
      string sText;          
      // Each event writes its labelled fields, padded so the colons line up, in a fixed order;
      // Position is 1-based.
      for (; iIndex < eventIdArrayList.Count; iIndex++) {
        iEventId = (int)eventIdArrayList[iIndex];
        sTemp = "   EventID: " + iEventId;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        sTemp = "SyllabusID: " + iSyllabusId;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        sTemp = "  Position: " + (iIndex + 1);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        iEventType = (int)eventTypeArrayList[iIndex];
        sTemp = "      Type: " + iEventType;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        sEventHeading = (string)eventHeadingArrayList[iIndex];        
        sLabel = "   Heading: ";
        // Values starting with "~~file~~" have those 8 characters stripped and go through the
        // long-string writer; other values use the ordinary one.
        if (sEventHeading.StartsWith("~~file~~")) {          
          AppendHtmlLongStringForExport(sEventHeading.Substring(8), sLabel, userHash, outputFileArrayList);
        } else {
          AppendHtmlStringForExport(sEventHeading, sLabel, outputFileArrayList, userHash);
        }
        iTracking = (int)trackingArrayList[iIndex];
        sTemp = "  Tracking: " + iTracking;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        iWeight = (int)weightArrayList[iIndex];
        sTemp = "    Weight: " + iWeight;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        iDeadline = (int)deadlineArrayList[iIndex];
        sTemp = "  Deadline: " + iDeadline;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        iColumns = (int)columnsArrayList[iIndex];
        sTemp = "   Columns: " + iColumns;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        iFormatting = (int)formattingArrayList[iIndex];
        sTemp = "Formatting: " + iFormatting;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);        
        iGallery = (int)galleryArrayList[iIndex];
        sTemp = "   Gallery: " + iGallery;
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, outputFileArrayList);
        sText = (string)textArrayList[iIndex];
        sLabel = "      Text: ";
        if (sText.StartsWith("~~file~~")) {
          AppendHtmlLongStringForExport(sText.Substring(8), sLabel, userHash, outputFileArrayList);
        } else {        
          AppendHtmlStringForExport(sText, sLabel, outputFileArrayList, userHash);
        }
        // A blank line ends each event block.
        outputFileArrayList.Add(@"" + (char)13);
        // For event types 19, 20, 28 and 29 the heading is taken as a module ID and queued once
        // for export.
        if ((iEventType == 19) 
          || (iEventType == 20) 
          || (iEventType == 28)
          || (iEventType == 29)) {
          AddStringToArrayListIfItIsNotInThereAlready(sEventHeading, moduleArrayList);
        }
        // For these event types the event text is taken as an item ID and queued once. The same
        // list later gets item IDs from pools, so each item is exported only once.
        if (((iEventType >= 23) 
          && (iEventType <= 27))
          || (iEventType == 30) 
          || (iEventType == 31) 
          || (iEventType == 32) 
          || (iEventType == 33) 
          || (iEventType == c.ITEM_DATABASE_VIEWER) 
          || (iEventType == c.ITEM_SEARCH_FORM) 
          || (iEventType == c.ITEM_LEFT_SIDEBAR) 
          || (iEventType == c.ITEM_RIGHT_SIDEBAR) 
          || (iEventType == c.ITEM_LOGON_FORM) 
          || (iEventType == c.ITEM_LOGOUT_FORM) 
          || ((iEventType >= 13) 
          && (iEventType <= 18))) {
          AddStringToArrayListIfItIsNotInThereAlready(sText, itemArrayList);
        }
      }
      int iLoopIndex = 0;
      // Each module is written after a blank line, and the pool IDs it returns are merged into the
      // pool list without duplicates.
      for (iIndex = 0; iIndex < moduleArrayList.Count; iIndex++) {
        string sModuleId = (string)moduleArrayList[iIndex];      
        outputFileArrayList.Add("" + (char)13);        
        ArrayList poolArrayListFromModule = exportModuleIntoArrayList(sModuleId,
          outputFileArrayList, userHash, responseBodyArrayList ); 
        for (iLoopIndex = 0; iLoopIndex < poolArrayListFromModule.Count; iLoopIndex++) {
          string sPoolId = (string)poolArrayListFromModule[iLoopIndex];
          AddStringToArrayListIfItIsNotInThereAlready(sPoolId, 
            poolArrayList);
        }        
      }
      // The pools, in turn, add their item IDs to the item list built from the events.
      for (iIndex = 0; iIndex < poolArrayList.Count; iIndex++) {
        string sPoolId = (string)poolArrayList[iIndex];        
        outputFileArrayList.Add("" + (char)13);
        ArrayList itemArrayListFromPool = exportPoolIntoArrayList(sPoolId, 
          outputFileArrayList, userHash, responseBodyArrayList);
        for (iLoopIndex = 0; iLoopIndex < itemArrayListFromPool.Count; iLoopIndex++) {
          string sItemId = (string)itemArrayListFromPool[iLoopIndex];
          AddStringToArrayListIfItIsNotInThereAlready(sItemId, 
            itemArrayList);
        }         
      }
      for (iIndex = 0; iIndex < itemArrayList.Count; iIndex++) {      
        string sItemId = (string)itemArrayList[iIndex];
        // The item's category is looked up and passed as text, to be written as the item header's
        // type.
        int iTempItemCategory = GetTestItemCategory(sItemId, userHash);
        string sItemType = "" + iTempItemCategory;        
        outputFileArrayList.Add("" + (char)13);        
        ArrayList diagnosisArrayListFromItem = exportItemIntoArrayList(sItemId,
          sItemType, outputFileArrayList, userHash, responseBodyArrayList);
        for (iLoopIndex = 0; iLoopIndex < diagnosisArrayListFromItem.Count; 
          iLoopIndex++) {
          string sDiagnosisId = (string)diagnosisArrayListFromItem[iLoopIndex];
          AddStringToArrayListIfItIsNotInThereAlready(sDiagnosisId, 
            diagnosisArrayList);
        }         
      }
      // Diagnoses come last and return nothing further to collect.
      for (iIndex = 0; iIndex < diagnosisArrayList.Count; iIndex++) {          
        string sDiagnosisId = (string)diagnosisArrayList[iIndex];
        outputFileArrayList.Add("" + (char)13);
        exportDiagnosisIntoArrayList(sDiagnosisId,         
          outputFileArrayList, userHash, responseBodyArrayList);
      }
      // The file is named from the prefix "ExportedSyllabusID" and the syllabus ID.
      concludeExportByWritingOutFileAndConcludingMessage(
        outputFileArrayList, iCourseId, iUserId, "ExportedSyllabusID",
        iSyllabusId, userHash, responseBodyArrayList);
    }
    
    /// <summary>
    /// Writes the collected lines to a per-course, per-user text file under the web directory,
    /// replacing any earlier file of the same name. It then builds the results page with either a
    /// link to the file or an error notice.
    /// </summary>
    public void concludeExportByWritingOutFileAndConcludingMessage(
      ArrayList outputFileArrayList, int iCourseID, int intUserID, 
      string sFilenamePrefix, int iFilenameSuffix, Hashtable userHash, ArrayList responseBodyArrayList) {      
      string sTemp = "";      
      string sFilename = c.sSerfWebDirectory;      
      // For example, course 4, user 17, prefix "ExportedSyllabusID" and suffix 9 give the relative
      // path "Course4/User17/ExportedSyllabusID9.txt". The full path adds that to
      // c.sSerfWebDirectory, and the link adds it under "/SerfWeb/".
      string sLocalPath = "Course" + iCourseID + @"/";           
      sLocalPath += "User" + intUserID + @"/";           
      sFilename += sLocalPath;
      Directory.CreateDirectory(sFilename);
      string sFilenameOnly = sFilenamePrefix + iFilenameSuffix + ".txt";
      sLocalPath += sFilenameOnly;
      sFilename += sFilenameOnly;
      // An existing file is deleted first, so the new export replaces it rather than being added
      // to it.
      if (File.Exists(sFilename)) {
        File.Delete(sFilename);
      }
      bool bResult = PutArrayListToFile(outputFileArrayList, sFilename, userHash, responseBodyArrayList);      
      BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);      
      AppendHtmlHeading("Syllabus Export Results", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);      
      // On success, the same relative path is shown as both link target and link text, served from
      // c.sMyIPAddress.
      if (bResult) {         
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The syllabus exported successfully. You can retrieve it from:", 
          true, responseBodyArrayList); 
        sTemp = "<a href=\"http://" + c.sMyIPAddress + "/SerfWeb/" +
          sLocalPath + "\">http://" + c.sMyIPAddress + "/SerfWeb/" + sLocalPath + 
          "</a>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);          
      } else {
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
          "An error occured preventing the syllabus from exporting successfully.", 
          true, responseBodyArrayList); 
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
          "The error message is on the Serf console.", 
          true, responseBodyArrayList); 
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
          "If you do not have access to the console, consult with your Serf system administrator.", 
          true, responseBodyArrayList); 
      }
      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);           
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);                  
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
        c.bCenteringDueToSidebar, responseBodyArrayList);      
      ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);      
    }
    
    /// <summary>
    /// Creates a new calendar from an uploaded file. It checks the fields, rejects a title already
    /// in use, inserts the index row, and loads the file's lines into the Calendars table. If
    /// loading fails, it deletes both the index row and any Calendars rows.
    /// </summary>
    public void importCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {            
      HttpResponse httpResponse = (HttpResponse)userHash["HttpResponse"];
      string sSQLstring = null;
      string sTemp = null;
      HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
      string sOwnerId = Request["OwnerID"];
      string sTitle = Request["Title"];      
      HttpPostedFile postedFile = Request.Files["ImportFrom"];      
      int iOwnerId;
      // The owner ID must parse as a whole number before it is used in the insert below, and the
      // title and file must be present.
      if ((sOwnerId == null) || (sOwnerId.CompareTo("") == 0) 
        || !int.TryParse(sOwnerId, out iOwnerId)
        || (sTitle == null) || (sTitle.CompareTo("") == 0)
        || (postedFile == null)) {
        AppendHtmlTotalFeedbackMessage("Import a Calendar",
          "A field was left blank on the Calendar Import form.", "The calendar cannot be imported.", "", "", userHash, 
          responseBodyArrayList);
        return;
      }
      bool bError = false;
      sTemp = "";
      // The scalar query returns the first column of the first matching row, or null when none
      // match. Any row with this title therefore blocks the import.
      sSQLstring = "select * from CalendarIndex where Title = '" + 
        ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
        object result = SubmitSqlExecuteScalar(sSQLstring, userHash);
        if (result != null) {
          bError = true;
        }
      if (bError) {
        AppendHtmlTotalFeedbackMessage("Import a Calendar",
          "The calendar title you specified for the", 
          "imported calendar is already in use.", 
          "The calendar cannot be imported because",
          "each calendar must have a unique name.", userHash, 
          responseBodyArrayList);
        return;
      }      
      ArrayList inputFileArrayList = new ArrayList();            
      // The whole uploaded file is read into lines before any row is inserted, so an upload
      // failure leaves the tables untouched.
      bool bResult = getPostedFileIntoArrayList(postedFile, inputFileArrayList);      
      if (!bResult) {
        AppendHtmlTotalFeedbackMessage("Import a Calendar",
          "An error occurred uploading the file", "so the calendar was not imported.", "",
          "If this error keeps happening, notify your Serf administrator.", userHash, 
          responseBodyArrayList);
        return;
      }
      // A result of 0 ends the method without further feedback here.
      int iMaxCalendarId = GetIdentityForColumnInTable("CalendarIndex", 
        "CalendarID", userHash, responseBodyArrayList);
      if (iMaxCalendarId == 0) {
        return;
      }
      // The title is stored through the same character conversion used in the uniqueness query, so
      // the two queries compare the same stored form.
      sSQLstring = "insert into CalendarIndex values (" + iMaxCalendarId + ", " + iOwnerId
        + ", '" + ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()) + "')";
      int iResult = SubmitSQLExecuteNonQuery(sSQLstring, userHash);
      if (iResult == 0) {
        AppendHtmlTotalFeedbackMessage("Calendar Not Created",
          "An error has occurred creating a slot for the imported calendar.", "The calendar was not created",
          "", "", userHash, 
          responseBodyArrayList);      
        return;
      }      
      int iNewCalendarId = -1;
      sTemp = "";
      // The new ID is read back by title; since the title was checked as unused, this finds the
      // row just inserted.
      sSQLstring = "select CalendarID from CalendarIndex where Title = '" + 
        ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
        result = SubmitSqlExecuteScalar(sSQLstring, userHash);
        if (result != null) {
          iNewCalendarId = (int)result;
        }
      if (iNewCalendarId == -1){
        AppendHtmlTotalFeedbackMessage("Calendar Not Imported",
          "An error occurred obtaining the ID from the newly created Calendar.", 
          "The imported Calendar was not created.", "", "", userHash, 
          responseBodyArrayList);      
        return;
      }      
      // Here the importer's return value means success when true; false starts the cleanup below.
      bool bFailure = importFromArrayListIntoTable(iNewCalendarId, true, inputFileArrayList, 
        "Calendars", "Calendar", null, null, null, null, null, null, 
        null, null, null, userHash, responseBodyArrayList);      
      if (!bFailure) {
        // Deletes both the index row and any calendar rows already written, so a failed load
        // leaves no partial calendar.
        sSQLstring = "delete from CalendarIndex where CalendarID = " + iNewCalendarId;  
        iResult = SubmitSQLExecuteNonQuery(sSQLstring, userHash);              
        sSQLstring = "delete from Calendars where CalendarID = " + iNewCalendarId;  
        iResult = SubmitSQLExecuteNonQuery(sSQLstring, userHash);              
        AppendHtmlTotalFeedbackMessage("Calendar Not Imported",
          "An error occurred reading the dates into the Calendars table.", 
          "The imported Calendar was not created.", 
          "The input file probably has been corrupted.", "", userHash, 
          responseBodyArrayList);      
        // The failure text is also written straight to the HTTP response and flushed, apart from
        // the page body being built in responseBodyArrayList.
        httpResponse.Write("<p>Calendar Not Imported");
        httpResponse.Write("<br>An error occurred reading the dates into the Calendars table.");
        httpResponse.Write("<br>The imported Calendar was not created.");
        httpResponse.Write("<br>The input file probably has been corrupted.");
        httpResponse.Flush();
        return;
      }      
      // Success is reported only through the direct response write, with the user-entered title
      // HTML-encoded.
      sTemp = "The calendar named \"" + HttpUtility.HtmlEncode(sTitle) + "\"";
      string sText = "has been imported into CalendarID " + iNewCalendarId + ".";
      httpResponse.Write("<p>" + sTemp);            
      httpResponse.Write("<br>" + sText);      
      httpResponse.Flush();
    }

    /// <summary>
    /// Reads CalendarID, reports a blank field, refuses users at level 3 or above, and otherwise
    /// passes the ID on for export. No owner check is made here.
    /// </summary>
    public void exportCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {  
      int iLevel = (int)userHash["Level"];
      HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
      string sCalendarId = Request["CalendarID"];      
      bool bFieldEntryIncomplete = false;      
      if ((sCalendarId == null) || (sCalendarId.Length == 0)) {
        bFieldEntryIncomplete = true;
      }      
      if (bFieldEntryIncomplete) {
        AppendHtmlTotalFeedbackMessage("Export a Calendar",
          "You left a field blank on the Export Calendar page.", "The Calendar cannot be exported.", "", "", userHash, 
          responseBodyArrayList);
        return;
      }
      // Unlike syllabus export, there is no owner or team-teacher exception at level 3 or above.
      if (iLevel >= 3) {
        AppendHtmlTotalFeedbackMessage("Export a Calendar",
          "You cannot export this calendar at your current level of access.", "Contact your Serf system staff if you want to become",
          "authorized to export this calendar.", "", userHash, 
          responseBodyArrayList);
        return;
      }      
      exportSpecificCalendar(sCalendarId.ToString(), userHash, responseBodyArrayList);      
    }             
  }
}
