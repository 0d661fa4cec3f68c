/*
 * Fills the caller's assignment lists with syllabus events of selected types, leaving out modules
 * judged dead. Event data comes from parallel lists in the HTTP cache, which Syllabus loads when
 * they are absent. A first pass gathers the event and parent IDs of event types 19, 20, 28 and 29.
 * A second pass uses GetModuleType, GetModeOfModule and the Events table to decide which of those
 * modules are dead. A third pass copies every other qualifying event, index by index, into the
 * five output lists, which stay aligned.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using System.Web;//for HttpContext
using System.Web.Mail;
using System.Web.UI;
using System.Reflection; //for dynamic parameters
using System.Text.RegularExpressions; //for Regular Expressions

namespace Serf
{
	public partial class Records:Utility
	{
		/// <summary>
		/// Output lists are appended to and never cleared, so callers pass empty ones; the result
		/// is always true.
		/// </summary>
		public bool collectAssignmentsIntoArrayLists(int intSyllabusID, ArrayList assignmentEventIDArrayList, ArrayList assignmentEventTypeArrayList,
			ArrayList assignmentHeadingArrayList, ArrayList assignmentTextArrayList, ArrayList assignmentWeightArrayList, Hashtable userHash, 
			ArrayList responseBodyArrayList)
		{
			HttpContext context = (HttpContext)userHash["HttpContext"];
			string sCommand = "";
			int intWeight = (-1);
			ArrayList parentEventIDArrayList = new ArrayList();
			ArrayList parentEventEventIDArrayList = new ArrayList();
			int intParentEventID = (-1);
			int intParentEventEventID = (-1);
			ArrayList eventEventIDArrayList = null;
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
			//get all event data
			if(context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] != null)
			{
				eventEventIDArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"];
			}
			else
			{
				// On a cache miss the whole syllabus is loaded into the cache and the same key is
				// read again; the reads below assume that load filled the other lists too.
				syllabus.loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);
				eventEventIDArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] ;
			}
			// All these lists run parallel to eventEventIDArrayList: index i of each one describes
			// the same event.
			eventTypeArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventTypeArrayList"] ;
			eventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventHeadingArrayList"] ;
			trackingArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "TrackingArrayList"] ;
			weightArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "WeightArrayList"] ;
			deadlineArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "DeadlineArrayList"] ;
			textArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "TextArrayList"] ;
			columnsArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "ColumnsArrayList"] ;
			formattingArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "FormattingArrayList"] ;
			galleryArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "GalleryArrayList"] ;

			//make an array of the ParentEventIDs and ParentEventEventIDs of the module eventTypes
			for(int i = 0; i < eventEventIDArrayList.Count; i++)
			{
				int intEventType = (int)eventTypeArrayList[i];
				switch(intEventType)
				{
					case 19 :
					case 20 :
					case 28 :
					case 29 :
						intParentEventEventID = (int)eventEventIDArrayList[i];
						parentEventEventIDArrayList.Add(intParentEventEventID);
						// For these types the heading holds the parent event ID as text, and
						// Convert.ToInt32 throws if it is not numeric.
						intParentEventID = Convert.ToInt32((string)eventHeadingArrayList[i]);
						parentEventIDArrayList.Add(intParentEventID);
						break;
					default: //do nothing
						break;
				}
			}

			ArrayList deadModEventIDArrayList = new ArrayList();

			int currModuleEventID;
			int currModule_Type;
			int currModule_Mode;
			//for each parentEventIDArrayList
			for(int i = 0; i < parentEventIDArrayList.Count; i++)
			{
				intParentEventID = (int)parentEventIDArrayList[i];
				currModuleEventID = (int)parentEventEventIDArrayList[i];
				currModule_Type = GetModuleType(intParentEventID.ToString(), userHash, responseBodyArrayList);
				currModule_Mode = GetModeOfModule(intParentEventID, userHash, responseBodyArrayList);
				// A module counts as dead when it is an exam in mode 1, or a strand, survey or
				// diagnostic whose Events weight is missing or below 1; modules of any other type
				// are never dead.
				if(currModule_Type == c.MODULE_TYPE_EXAM && currModule_Mode == 1) 
				{
					deadModEventIDArrayList.Add(currModuleEventID);
				}
				else if(currModule_Type == c.MODULE_TYPE_STRAND || currModule_Type == c.MODULE_TYPE_SURVEY || currModule_Type == c.MODULE_TYPE_DIAGNOSTIC) 
				{
					intWeight = (-1);
					sCommand = "Select Weight from Events where SyllabusID = " + intSyllabusID +
						" and EventID = " + currModuleEventID ;
					object oWeight = this.SubmitSqlExecuteScalar(sCommand, userHash);
					if(oWeight != null)
					{
						intWeight = (int)oWeight;
					}
					// A null scalar leaves intWeight at -1, so a missing row and a weight of 0
					// both mark the module dead.
					if(intWeight == (-1) || intWeight < 1) {
						//but add this eventID 
						deadModEventIDArrayList.Add(currModuleEventID);
					}
				}
			}

			//check the assignment, bank and paper collections for dead syllabi
			string currHeading = null;
			string currText = null;
			int currEventID = (-1);
			int currDeadModEventID = (-1);
			//first the straight assignments
			for(int i = 0; i < eventEventIDArrayList.Count; i++)
			{
				int intEventType = (int)eventTypeArrayList[i];
				switch(intEventType)
				{
					// Types 19 and 20 also appear among the parent types, so they are the events
					// the dead list can remove; types 28 and 29 are never copied.
					case 5 :
					case 8 :
					case 9 :
					case 13 :
					case 14 :
					case 15 :
					case 16 :
					case 17 :
					case 18 :
					case 19 :
					case 20 :
					case 22 :
					case 23 :
					case 31 :
						currEventID = (int)eventEventIDArrayList[i];
						bool blnDead = false;
						// Linear search of the dead list for this event ID.
						for(int h = 0; h < deadModEventIDArrayList.Count; h++)
						{
							currDeadModEventID = (int)deadModEventIDArrayList[h];
							if(currDeadModEventID == currEventID)
							{
								blnDead = true;
							}
						}
						if(!blnDead)
						{
							assignmentEventIDArrayList.Add(currEventID);
							currHeading = (string)eventHeadingArrayList[i];
							assignmentHeadingArrayList.Add(currHeading);
							currText = (string)textArrayList[i];
							assignmentTextArrayList.Add(currText);
							// The weight here comes from the cached list, not from the Events
							// query used above.
							intWeight = (int)weightArrayList[i];
							assignmentWeightArrayList.Add(intWeight);
							// Adding to all five lists together keeps them aligned by index for
							// the caller.
							assignmentEventTypeArrayList.Add(intEventType);
						}
						break;
					default: //do nothing
						break;
				}//end switch
			}//end next
			return true;
		}
	}
}
