/*
 * Loads exam module settings and a user's module progress from the database into the caller's
 * userHash. Module-wide and per-section settings are built once into sub-tables held in
 * moduleHashHash under keys such as "Module7" and "Module7Section2". Each later call copies from
 * that cache into userHash, replacing any earlier value under the same key. Section loading also
 * sorts the section pool's special layout items into per-kind lists and replays them through the
 * control panel, menu bar, banner, trailer and sidebar methods on every call. Status loading
 * writes either the stored progress row or -1 markers, and its boolean result tells whether such a
 * row was found.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Collections;

namespace Serf
{
	public partial class Exam : Utility
	{
		public Exam()
		{
		}

        /// <summary>
        /// This method fills a hashtable with whole-module parameters within a module given a module ID.
        /// </summary>
		public bool fillHashWithModuleParameters(int iModuleID, Hashtable userHash)
		{
            // The key joins fixed text and the ID, so module 7 uses "Module7". The section method
            // appends "Section<n>", so module and section entries never share a key.
            string sKey = "Module" + iModuleID;
            Hashtable hashForThisModule = (Hashtable)c.moduleHashHash[sKey];
            // A missing entry and an empty one both trigger a rebuild. An existing empty table is
            // reused and filled in place instead of being replaced.
            if ((hashForThisModule == null) || (hashForThisModule.Count == 0))
            {
                if (hashForThisModule == null)
                {
                    hashForThisModule = new Hashtable();
                }
                string sModuleID = "" + iModuleID;
                // This counts only rows with a Section above 1; see getNumberOfSectionsInModule
                // for how the count is built.
                int iNumberOfSectionsInModule = getNumberOfSectionsInModule(sModuleID, userHash);
                hashForThisModule.Add("ModuleNumberOfSections", iNumberOfSectionsInModule);

                int iTemp = 0;
                string sTemp = "";
                
                string sSQL = "";
                // Module-wide values live on the Section 1 row. If that row is missing, the method
                // returns false before anything is copied into userHash, and a newly created table
                // is not stored.
                sSQL = "Select * from Modules where ModuleID = " + iModuleID + " and Section = 1";
                SqlDataReader dr = SubmitSqlExecuteReader(sSQL, true, userHash);

                if (!dr.Read())
                {
                    if (dr != null)
                    {
                        dr.Close();
                    }
                    return false;
                }
                
                // Each column is unboxed with a cast that must match its stored type. A NULL or
                // differently typed column makes the cast throw, so these columns must hold
                // non-null ints.
                iTemp = (int)dr["Weight"];
                hashForThisModule.Add("ModuleWeight", iTemp);
                
                sTemp = (string)dr["Title"];
                // Trimmed, so leading or trailing spaces in the stored title are dropped before
                // caching.
                if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
                hashForThisModule.Add("ModuleTitle", sTemp);
                
                iTemp = (int)dr["Criterion"];
                hashForThisModule.Add("ModuleCriterion", iTemp);
                
                iTemp = (int)dr["Retries"];
                hashForThisModule.Add("ModuleRetries", iTemp);
                
                iTemp = (int)dr["Format"];
                hashForThisModule.Add("ModuleFormat", iTemp);
                
                iTemp = (int)dr["Triggering"];
                hashForThisModule.Add("ModuleTriggering", iTemp);
                
                iTemp = (int)dr["Mode"];
                hashForThisModule.Add("ModuleMode", iTemp);
                
                iTemp = (int)dr["DelayDays"];
                hashForThisModule.Add("ModuleDelayDays", iTemp);
                
                iTemp = (int)dr["AheadDays"];
                hashForThisModule.Add("ModuleAheadDays", iTemp);
                
                // Reviewing is read as an Int16 and widened into iTemp, so the table holds a boxed
                // int. The copy to userHash below unboxes with (int), which would throw on a boxed
                // Int16.
                iTemp = (Int16)dr["Reviewing"];
                hashForThisModule.Add("ModuleReviewing", iTemp);

                dr.Close();

                // Stored so the copy step can put ModuleID back into userHash.
                // fillHashWithModuleStatusValues also writes ModuleID there.
                hashForThisModule.Add("ModuleID", iModuleID);

                // Starts at -1 so that one row is left out of the count: a module with Section
                // rows 1, 2 and 3 gives 2. Unlike getNumberOfSectionsInModule, this query counts
                // every row of the module whatever its section number.
                int iSections = -1;
                sSQL = "Select Section from Modules where ModuleID = " + iModuleID;
                dr = SubmitSqlExecuteReader(sSQL, true, userHash);
                if (dr == null)
                {
                    return false;
                }
                while (dr.Read())
                {
                    iSections++;
                }
                dr.Close();
                hashForThisModule.Add("ModuleSectionCount", iSections);

                // Remove comes before Add because Hashtable.Add throws on an existing key. When an
                // empty table was found under sKey, this stores the same object again.
                c.moduleHashHash.Remove(sKey);
                c.moduleHashHash.Add(sKey, hashForThisModule);
            }

            // Runs on cache hits and fresh builds alike. Each key is removed and then added, so a
            // value from an earlier module in this userHash is replaced instead of making Add
            // throw. The (int) and (string) unboxing casts require each cached value to have been
            // stored with exactly that type.
            userHash.Remove("ModuleWeight");
            userHash.Add("ModuleWeight", (int)hashForThisModule["ModuleWeight"]);
            userHash.Remove("ModuleTitle");
            userHash.Add("ModuleTitle", (string)hashForThisModule["ModuleTitle"]);
            userHash.Remove("ModuleCriterion");
            userHash.Add("ModuleCriterion", (int)hashForThisModule["ModuleCriterion"]);
            userHash.Remove("ModuleRetries");
            userHash.Add("ModuleRetries", (int)hashForThisModule["ModuleRetries"]);
            userHash.Remove("ModuleFormat");
            userHash.Add("ModuleFormat", (int)hashForThisModule["ModuleFormat"]);
            userHash.Remove("ModuleTriggering");
            userHash.Add("ModuleTriggering", (int)hashForThisModule["ModuleTriggering"]);
            userHash.Remove("ModuleMode");
            userHash.Add("ModuleMode", (int)hashForThisModule["ModuleMode"]);
            userHash.Remove("ModuleDelayDays");
            userHash.Add("ModuleDelayDays", (int)hashForThisModule["ModuleDelayDays"]);
            userHash.Remove("ModuleAheadDays");
            userHash.Add("ModuleAheadDays", (int)hashForThisModule["ModuleAheadDays"]);
            userHash.Remove("ModuleReviewing");
            userHash.Add("ModuleReviewing", (int)hashForThisModule["ModuleReviewing"]);
            userHash.Remove("ModuleID");
            userHash.Add("ModuleID", (int)hashForThisModule["ModuleID"]);
            userHash.Remove("ModuleSectionCount");
            userHash.Add("ModuleSectionCount", (int)hashForThisModule["ModuleSectionCount"]);
            userHash.Remove("ModuleNumberOfSections");
            userHash.Add("ModuleNumberOfSections", (int)hashForThisModule["ModuleNumberOfSections"]);

            return true;

        } // end of fillHashWithModuleParameters method


        /// <summary>
        /// This method fills a hashtable with parameters of one section within a module given a module ID and section number.
        /// </summary>
        public bool fillHashWithModuleSectionParameters(int iModuleID, int iSection, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Used only during a rebuild, to collect the entries of special layout items. Of the
            // lists it fills, only responseBodyArrayList outlives each iteration.
            Item tempItem = new Item();

            // Module 7, section 2 gives "Module7Section2", stored in the same moduleHashHash as
            // the module-wide "Module7" entry.
            string sKey = "Module" + iModuleID + "Section" + iSection;
            Hashtable hashForThisModuleSection = (Hashtable)c.moduleHashHash[sKey];
            if ((hashForThisModuleSection == null) || (hashForThisModuleSection.Count == 0))
            {
                if (hashForThisModuleSection == null)
                {
                    hashForThisModuleSection = new Hashtable();
                }
                string sModuleID = "" + iModuleID;
                // The type comes from ModuleIndex rather than Modules, and is -1 when the module
                // has no index row.
                int iModuleType = GetModuleType(sModuleID, userHash);
                hashForThisModuleSection.Add("ModuleType", iModuleType);

                // Now fill in the hash.
                int iTemp = 0;
                int iLength = 0;
                string sTemp = "";

                string sSQL = "";
                // Unlike the module method, which always reads Section 1, this reads the row for
                // the requested section. No row means false before anything is copied into
                // userHash.
                sSQL = "Select * from Modules where ModuleID = " + iModuleID + " and Section = " + iSection;
                SqlDataReader dr = SubmitSqlExecuteReader(sSQL, true, userHash);

                if (!dr.Read())
                {
                    if (dr != null)
                    {
                        dr.Close();
                    }
                    return false;
                }

                // Same unboxing rule as the module method: each int column must be a non-null int.
                iTemp = (int)dr["Weight"];
                hashForThisModuleSection.Add("SectionWeight", iTemp);

                sTemp = (string)dr["Title"];
                if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
                hashForThisModuleSection.Add("SectionTitle", sTemp);
        
                sTemp = (string)dr["Foreward"];
                if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
                hashForThisModuleSection.Add("SectionForeward", sTemp);

                sTemp = (string)dr["Afterward"];
                if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
                hashForThisModuleSection.Add("SectionAfterward", sTemp);
		
                // The pool ID is cached here and also drives the pool query below.
                iTemp = (int)dr["PoolID"];
                hashForThisModuleSection.Add("SectionPoolID", iTemp);
		
                iTemp = (int)dr["Generation"];
                hashForThisModuleSection.Add("SectionGeneration", iTemp);
        		
                iTemp = (int)dr["Length"];
                // Length is held back instead of being stored now, because a value of 0 is
                // replaced by the pool size once the pool has been counted.
                iLength = iTemp;
		
                iTemp = (int)dr["Competency"];
                hashForThisModuleSection.Add("SectionCompetency", iTemp);
		
                iTemp = (int)dr["Criterion"];
                hashForThisModuleSection.Add("SectionCriterion", iTemp);
		
                iTemp = (int)dr["Origin"];
                hashForThisModuleSection.Add("SectionOrigin", iTemp);
		
                iTemp = (int)dr["Scoring"];
                hashForThisModuleSection.Add("SectionScoring", iTemp);
		
                iTemp = (int)dr["FeedbackMode"];
                hashForThisModuleSection.Add("SectionFeedbackMode", iTemp);
		
                iTemp = (int)dr["TimeLimit"];
                hashForThisModuleSection.Add("SectionTimeLimit", iTemp);
		
                sTemp = (string)dr["FailedLink"];
                if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
                hashForThisModuleSection.Add("SectionFailedLink", sTemp);
		
                sTemp = (string)dr["PassedLink"];
                if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
                hashForThisModuleSection.Add("SectionPassedLink", sTemp);
		
				// These smallint columns are widened to int for the same reason as
				// ModuleReviewing: the copy to userHash unboxes with (int).
				iTemp = (Int16)dr["Skipping"];
                hashForThisModuleSection.Add("SectionSkipping", iTemp);
		
                iTemp = (Int16)dr["Changing"];
                hashForThisModuleSection.Add("SectionChanging", iTemp);
		
                dr.Close();

                // look up the section's pool
                int iSectionPoolID = (int)hashForThisModuleSection["SectionPoolID"];
                // These are parallel lists. Index i in each belongs to the same Pools row, and the
                // classification loop below relies on that pairing.
                ArrayList itemIdArrayList = new ArrayList();
                ArrayList itemWeightArrayList = new ArrayList();
                //Count the number of items in the pool
                int iPoolSize = 0;
                // The weight read here belongs to the item's Pools row. It later picks the layout
                // action for special items.
                sSQL = "Select ItemID, Weight from Pools where PoolID = " + iSectionPoolID;
                dr = SubmitSqlExecuteReader(sSQL, true, userHash);

                // The first Read happens here so an empty pool skips the loop. The loop then
                // handles the current row before reading the next, so no row is skipped or counted
                // twice.
                if (!dr.Read())
                {
                    iPoolSize = 0;
                    if (dr != null)
                    {
                        dr.Close();
                    }
                }
                else
                {
                    bool bIsRead = true;
                    while (bIsRead)
                    {
                        iTemp = (int)dr["ItemID"];
                        itemIdArrayList.Add(iTemp);
                        iTemp = (int)dr["Weight"];
                        itemWeightArrayList.Add(iTemp);
                        iPoolSize++;
                        bIsRead = dr.Read();
                    }
                    dr.Close();
                }

                // PoolSize counts every pool row, special layout items included.
                hashForThisModuleSection.Add("PoolSize", iPoolSize);
                // A section Length of 0 means the whole pool. A pool of 12 items with Length 0
                // gives SectionLength 12, while Length 5 stays 5 whatever the pool size.
                if (iLength == 0) iLength = iPoolSize;
                hashForThisModuleSection.Add("SectionLength", iLength);
		
                // Now we filled the hash with section parameters including things like "SectionLength". We want to test for
                // non-presenting items, the 'special items' for control panel, banner, trailers, etc.
                ArrayList alControlPanelIdArrayList = new ArrayList();
                ArrayList alControlPanelWeightArrayList = new ArrayList();
                ArrayList alMenuBarIdArrayList = new ArrayList();
                ArrayList alMenuBarWeightArrayList = new ArrayList();
                ArrayList alTrailerIdArrayList = new ArrayList();
                ArrayList alTrailerWeightArrayList = new ArrayList();
                ArrayList alLeftSidebarIdArrayList = new ArrayList();
                ArrayList alLeftSidebarWeightArrayList = new ArrayList();
                ArrayList alRightSidebarIdArrayList = new ArrayList();
                ArrayList alRightSidebarWeightArrayList = new ArrayList();
                ArrayList alBannerIdArrayList = new ArrayList();
                ArrayList alBannerWeightArrayList = new ArrayList();

                int iNumberOfItems = 0;
                if (itemIdArrayList.Count > 0)
                {
                    // Walks the pool in query order, so each per-kind list keeps the pool's row
                    // order.
                    for (int i = 0; i < itemIdArrayList.Count; i++)
                    {
                        int iItemID = (int)itemIdArrayList[i];
                        int iWeight = (int)itemWeightArrayList[i];
                        int iItemCategory = GetTestItemCategory("" + iItemID, userHash);
                        // Only the listed categories are treated as special layout items; any
                        // other item is left out of every list and not counted. Each matching item
                        // adds one to iNumberOfItems.
                        if ((iItemCategory == 24) || (iItemCategory == 25) || (iItemCategory == 26) || (iItemCategory == 27) || (iItemCategory == c.ITEM_LEFT_SIDEBAR) || (iItemCategory == c.ITEM_RIGHT_SIDEBAR) || (iItemCategory == 30))
                        {
                            // it's a non-presenting item such as a control panel, menu bar, banner, trailer or sidebar.
                            iNumberOfItems++;
                            ArrayList responseTypeArrayList = new ArrayList();
                            ArrayList responseMinArrayList = new ArrayList();
                            ArrayList responseMaxArrayList = new ArrayList();
                            ArrayList gradingArrayList = new ArrayList();
                            ArrayList holePositionArrayList = new ArrayList();
                            ArrayList columnNumberArrayList = new ArrayList();

                            // This runs only during a rebuild, so responseBodyArrayList receives
                            // entries for these items only when the section is not yet cached. The
                            // six local lists are dropped at the end of each iteration.
                            tempItem.collectItemEntriesIntoArrayLists("" + iItemID,
                                                                      responseTypeArrayList,
                                                                      responseMinArrayList,
                                                                      responseMaxArrayList,
                                                                      gradingArrayList,
                                                                      holePositionArrayList,
                                                                      columnNumberArrayList,
                                                                      userHash,
                                                                      responseBodyArrayList);

                            // The category decides which list the item joins. Its pool weight
                            // travels with it and later selects the default-layout action.
                            if (iItemCategory == 24)
                            {
                                alControlPanelIdArrayList.Add(iItemID);
                                alControlPanelWeightArrayList.Add(iWeight);
                            }
                            else if (iItemCategory == 25)
                            {
                                alMenuBarIdArrayList.Add(iItemID);
                                alMenuBarWeightArrayList.Add(iWeight);
                            }
                            else if (iItemCategory == 26)
                            {
                                alBannerIdArrayList.Add(iItemID);
                                alBannerWeightArrayList.Add(iWeight);
                            }
                            else if (iItemCategory == 27)
                            {
                                alTrailerIdArrayList.Add(iItemID);
                                alTrailerWeightArrayList.Add(iWeight);
                            }
                            else if (iItemCategory == c.ITEM_LEFT_SIDEBAR)
                            {
                                alLeftSidebarIdArrayList.Add(iItemID);
                                alLeftSidebarWeightArrayList.Add(iWeight);
                            }
                            else if (iItemCategory == c.ITEM_RIGHT_SIDEBAR)
                            {
                                alRightSidebarIdArrayList.Add(iItemID);
                                alRightSidebarWeightArrayList.Add(iWeight);
                            }
                        }
                    }
                }
                // The cache stores these ArrayList objects themselves, so every later call for
                // this section reads the same lists.
                hashForThisModuleSection.Add("SectionItemsNonPresenting", iNumberOfItems);
                hashForThisModuleSection.Add("ControlPanelItemIdArrayList", alControlPanelIdArrayList);
                hashForThisModuleSection.Add("ControlPanelWeightArrayList", alControlPanelWeightArrayList);
                hashForThisModuleSection.Add("MenuBarItemIdArrayList", alMenuBarIdArrayList);
                hashForThisModuleSection.Add("MenuBarWeightArrayList", alMenuBarWeightArrayList);
                hashForThisModuleSection.Add("BannerItemIdArrayList", alBannerIdArrayList);
                hashForThisModuleSection.Add("BannerWeightArrayList", alBannerWeightArrayList);
                hashForThisModuleSection.Add("TrailerItemIdArrayList", alTrailerIdArrayList);
                hashForThisModuleSection.Add("TrailerWeightArrayList", alTrailerWeightArrayList);
                hashForThisModuleSection.Add("LeftSidebarItemIdArrayList", alLeftSidebarIdArrayList);
                hashForThisModuleSection.Add("LeftSidebarWeightArrayList", alLeftSidebarWeightArrayList);
                hashForThisModuleSection.Add("RightSidebarItemIdArrayList", alRightSidebarIdArrayList);
                hashForThisModuleSection.Add("RightSidebarWeightArrayList", alRightSidebarWeightArrayList);

                // Remove before Add for the same reason as in the module method: Add throws on an
                // existing key.
                c.moduleHashHash.Remove(sKey);
                c.moduleHashHash.Add(sKey, hashForThisModuleSection);
            }

            // Copied on every successful call, cached or not, with the remove-then-add pattern.
            // These keys therefore hold the last section loaded into this userHash.
            userHash.Remove("ModuleType");
            userHash.Add("ModuleType", (int)hashForThisModuleSection["ModuleType"]);
            userHash.Remove("SectionWeight");
            userHash.Add("SectionWeight", (int)hashForThisModuleSection["SectionWeight"]);
            userHash.Remove("SectionTitle");
            userHash.Add("SectionTitle", (string)hashForThisModuleSection["SectionTitle"]);
            userHash.Remove("SectionForeward");
            userHash.Add("SectionForeward", (string)hashForThisModuleSection["SectionForeward"]);
            userHash.Remove("SectionAfterward");
            userHash.Add("SectionAfterward", (string)hashForThisModuleSection["SectionAfterward"]);
            userHash.Remove("SectionPoolID");
            userHash.Add("SectionPoolID", (int)hashForThisModuleSection["SectionPoolID"]);
            userHash.Remove("SectionGeneration");
            userHash.Add("SectionGeneration", (int)hashForThisModuleSection["SectionGeneration"]);
            userHash.Remove("SectionLength");
            userHash.Add("SectionLength", (int)hashForThisModuleSection["SectionLength"]);
            userHash.Remove("SectionCompetency");
            userHash.Add("SectionCompetency", (int)hashForThisModuleSection["SectionCompetency"]);
            userHash.Remove("SectionCriterion");
            userHash.Add("SectionCriterion", (int)hashForThisModuleSection["SectionCriterion"]);
            userHash.Remove("SectionOrigin");
            userHash.Add("SectionOrigin", (int)hashForThisModuleSection["SectionOrigin"]);
            userHash.Remove("SectionScoring");
            userHash.Add("SectionScoring", (int)hashForThisModuleSection["SectionScoring"]);
            userHash.Remove("SectionFeedbackMode");
            userHash.Add("SectionFeedbackMode", (int)hashForThisModuleSection["SectionFeedbackMode"]);
            userHash.Remove("SectionTimeLimit");
            userHash.Add("SectionTimeLimit", (int)hashForThisModuleSection["SectionTimeLimit"]);
            userHash.Remove("SectionFailedLink");
            userHash.Add("SectionFailedLink", (string)hashForThisModuleSection["SectionFailedLink"]);
            userHash.Remove("SectionPassedLink");
            userHash.Add("SectionPassedLink", (string)hashForThisModuleSection["SectionPassedLink"]);
            userHash.Remove("SectionSkipping");
            userHash.Add("SectionSkipping", (int)hashForThisModuleSection["SectionSkipping"]);
            userHash.Remove("SectionChanging");
            userHash.Add("SectionChanging", (int)hashForThisModuleSection["SectionChanging"]);
            userHash.Remove("PoolSize");
            userHash.Add("PoolSize", (int)hashForThisModuleSection["PoolSize"]);
            userHash.Remove("SectionItemsNonPresenting");
            userHash.Add("SectionItemsNonPresenting", (int)hashForThisModuleSection["SectionItemsNonPresenting"]);

            // The lists are not copied into userHash. They are read back from the cache and
            // replayed on every call, because the layout methods below act on userHash and their
            // effects are not kept in the cache.
            ArrayList alControlPanelListForFbp = (ArrayList)hashForThisModuleSection["ControlPanelItemIdArrayList"];
            ArrayList weightsOfControlPanelsForFbp = (ArrayList)hashForThisModuleSection["ControlPanelWeightArrayList"];
            ArrayList alMenuBarListForFbp = (ArrayList)hashForThisModuleSection["MenuBarItemIdArrayList"];
            ArrayList weightsOfMenuBarsForFbp = (ArrayList)hashForThisModuleSection["MenuBarWeightArrayList"];
            ArrayList alTrailerListForFee = (ArrayList)hashForThisModuleSection["TrailerItemIdArrayList"];
            ArrayList weightsOfTrailersForFee = (ArrayList)hashForThisModuleSection["TrailerWeightArrayList"];
            ArrayList alLeftSidebarListForFee = (ArrayList)hashForThisModuleSection["LeftSidebarItemIdArrayList"];
            ArrayList weightsOfLeftSidebarsForFee = (ArrayList)hashForThisModuleSection["LeftSidebarWeightArrayList"];
            ArrayList alRightSidebarListForFee = (ArrayList)hashForThisModuleSection["RightSidebarItemIdArrayList"];
            ArrayList weightsOfRightSidebarsForFee = (ArrayList)hashForThisModuleSection["RightSidebarWeightArrayList"];
            ArrayList alBannerListForFee = (ArrayList)hashForThisModuleSection["BannerItemIdArrayList"];
            ArrayList weightsOfBannersForFee = (ArrayList)hashForThisModuleSection["BannerWeightArrayList"];

            // Weight picks the action for the default control panel: below 2 suppresses it, 2
            // places it below and 3 places it above. Any larger weight leaves it untouched, and in
            // every case the item itself is then added. A weight of 5, for example, only adds the
            // item.
            if (alControlPanelListForFbp != null && alControlPanelListForFbp.Count > 0)
            {
                for (int i = 0; i < alControlPanelListForFbp.Count; i++)
                {
                    int iItemID = (int)alControlPanelListForFbp[i];
                    int iWeight = (int)weightsOfControlPanelsForFbp[i];
                    if (iWeight < 2)
                    {
                        SuppressDefaultControlPanel(userHash);
                    }
                    else if (iWeight == 2)
                    {
                        PositionDefaultControlPanelBelow(userHash);
                    }
                    else if (iWeight == 3)
                    {
                        PositionDefaultControlPanelAbove(userHash);
                    }
                    AddPanelToControlPanelArrayList("" + iItemID, userHash);
                }
            }

            // Menu bars follow the same weight rule as control panels: below 2 suppress, 2 below,
            // 3 above, and then the item is added.
            if (alMenuBarListForFbp != null && alMenuBarListForFbp.Count > 0)
            {
                for (int i = 0; i < alMenuBarListForFbp.Count; i++)
                {
                    int iItemID = (int)alMenuBarListForFbp[i];
                    int iWeight = (int)weightsOfMenuBarsForFbp[i];
                    if (iWeight < 2)
                    {
                        SuppressDefaultMenuBar(userHash);
                    }
                    else if (iWeight == 2)
                    {
                        PositionDefaultMenuBarBelow(userHash);
                    }
                    else if (iWeight == 3)
                    {
                        PositionDefaultMenuBarAbove(userHash);
                    }
                    AddMenuBarToMenuBarArrayList("" + iItemID, userHash);
                }
            }
            
            // Banners are handled before trailers, so the layout methods run in this order:
            // control panel, menu bar, banner, trailer, left sidebar, right sidebar.
            if (alBannerListForFee != null && alBannerListForFee.Count > 0)
            {
                for (int i = 0; i < alBannerListForFee.Count; i++)
                {
                    int iItemID = (int)alBannerListForFee[i];
                    int iWeight = (int)weightsOfBannersForFee[i];
                    if (iWeight < 2)
                    {
                        SuppressDefaultBanner(userHash);
                    }
                    else if (iWeight == 2)
                    {
                        PositionDefaultBannerBelow(userHash);
                    }
                    else if (iWeight == 3)
                    {
                        PositionDefaultBannerAbove(userHash);
                    }
                    AddBannerToBannerArrayList("" + iItemID, userHash);
                }
            }
            
            // Trailers use the same weight rule as banners.
            if (alTrailerListForFee != null && alTrailerListForFee.Count > 0)
            {
                for (int i = 0; i < alTrailerListForFee.Count; i++)
                {
                    int iItemID = (int)alTrailerListForFee[i];
                    int iWeight = (int)weightsOfTrailersForFee[i];
                    if (iWeight < 2)
                    {
                        SuppressDefaultTrailer(userHash);
                    }
                    else if (iWeight == 2)
                    {
                        PositionDefaultTrailerBelow(userHash);
                    }
                    else if (iWeight == 3)
                    {
                        PositionDefaultTrailerAbove(userHash);
                    }
                    AddTrailerToTrailerArrayList("" + iItemID, userHash);
                }
            }
            
            // Left sidebars use the same weight rule. c.ITEM_LEFT_SIDEBAR is the category that
            // routed items into this list.
            if (alLeftSidebarListForFee != null && alLeftSidebarListForFee.Count > 0)
            {
                for (int i = 0; i < alLeftSidebarListForFee.Count; i++)
                {
                    int iItemID = (int)alLeftSidebarListForFee[i];
                    int iWeight = (int)weightsOfLeftSidebarsForFee[i];
                    if (iWeight < 2)
                    {
                        SuppressDefaultLeftSidebar(userHash);
                    }
                    else if (iWeight == 2)
                    {
                        PositionDefaultLeftSidebarBelow(userHash);
                    }
                    else if (iWeight == 3)
                    {
                        PositionDefaultLeftSidebarAbove(userHash);
                    }
                    AddLeftSidebarToLeftSidebarArrayList("" + iItemID, userHash);
                }
            }
            
            // Right sidebars use the same weight rule, after all other kinds have been handled.
            if (alRightSidebarListForFee != null && alRightSidebarListForFee.Count > 0)
            {
                for (int i = 0; i < alRightSidebarListForFee.Count; i++)
                {
                    int iItemID = (int)alRightSidebarListForFee[i];
                    int iWeight = (int)weightsOfRightSidebarsForFee[i];
                    if (iWeight < 2)
                    {
                        SuppressDefaultRightSidebar(userHash);
                    }
                    else if (iWeight == 2)
                    {
                        PositionDefaultRightSidebarBelow(userHash);
                    }
                    else if (iWeight == 3)
                    {
                        PositionDefaultRightSidebarAbove(userHash);
                    }
                    AddRightSidebarToRightSidebarArrayList("" + iItemID, userHash);
                }
            }
            // Reaching this point means the section row existed. The layout methods return nothing
            // that is checked here.
            return true;

        } // end of fillHashWithModuleSectionParameters method


        /// <summary>
        /// This method fills a hashtable with current user status values for one instance of a module given the
        /// userHash with a user id and course id.
        /// </summary>
        public bool fillHashWithModuleStatusValues(Hashtable userHash)
        {
			// Both keys must already hold boxed ints. A missing key makes the unboxing cast throw
			// NullReferenceException.
			int iUserID = (int)userHash["ID"];
			int iCourseID = (int)userHash["Course"];

			// These defaults stay in place when no row is read, and the UserID check below then
			// chooses the -1 path.
			int iModuleStatusUserID = 0;
			int iModuleStatusLaunchMode = 0;
			int iModuleStatusMode = 0;
			int iModuleStatusReturnToEventID = 0;
			int iModuleStatusEventID = 0;
			int iModuleStatusModule = 0;
			int iModuleStatusSection = 0;
			int iModuleStatusPoolID = 0;
			int iModuleStatusItem = 0;
			int iModuleStatusPhase = 0;
			// The timestamps are longs, kept apart from the int fields so that the keys written
			// later hold boxed longs.
			long lModuleStatusModuleBegan = -1;
			long lModuleStatusSectionBegan = -1;
			long lModuleStatusItemBegan = -1;
			int iModuleStatusTry = 0;
			int iModuleStatusRound = 0;
			
			string sTemp = "";

			// Only the first matching row is read; any further rows for the same user and course
			// are ignored.
			string sSQL = "Select * from ModuleStatus where UserID = " + iUserID + " and CourseID = " + iCourseID;
			SqlDataReader dr = SubmitSqlExecuteReader(sSQL, true, userHash);
			if (dr.Read())
			{
				iModuleStatusUserID = (int)dr["UserID"];
				iModuleStatusLaunchMode = (int)dr["LaunchMode"];
				iModuleStatusMode = (int)dr["Mode"];
				iModuleStatusReturnToEventID = (int)dr["ReturnToID"];
				iModuleStatusEventID = (int)dr["EventID"];
				iModuleStatusModule = (int)dr["ModuleID"];
				iModuleStatusSection = (int)dr["Section"];
				iModuleStatusPoolID = (int)dr["PoolID"];
				iModuleStatusItem = (int)dr["Item"];
				iModuleStatusPhase = (int)dr["Phase"];

				// Timestamps are stored as text and parsed to long. A blank or non-numeric value
				// makes Convert.ToInt64 throw FormatException, while " 1234 " becomes 1234 after
				// trimming.
				sTemp = (string)dr["ModuleBegan"];
				if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
				lModuleStatusModuleBegan = System.Convert.ToInt64(sTemp);

				sTemp = (string)dr["SectionBegan"];
				if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
				lModuleStatusSectionBegan = System.Convert.ToInt64(sTemp);

				sTemp = (string)dr["ItemBegan"];
				if (sTemp != null) sTemp = sTemp.Trim(); else sTemp = "";
				lModuleStatusItemBegan = System.Convert.ToInt64(sTemp);

				iModuleStatusTry = (int)dr["ModuleTry"];
				iModuleStatusRound = (int)dr["Round"];
			}
			if (dr != null)
			{
				dr.Close();
			}
			// A row counts as found only when its UserID is positive, so a row with UserID 0 takes
			// the -1 path like a missing row. This branch overwrites ModuleMode and ModuleID,
			// which fillHashWithModuleParameters also writes, so whichever of the two runs later
			// wins.
			if (iModuleStatusUserID > 0)
			{
				userHash.Remove("ModuleLaunchMode");
				userHash.Add("ModuleLaunchMode", iModuleStatusLaunchMode);
				userHash.Remove("ModuleMode");
				userHash.Add("ModuleMode", iModuleStatusMode);
				userHash.Remove("ModuleReturnToEventID");
				userHash.Add("ModuleReturnToEventID", iModuleStatusReturnToEventID);
				userHash.Remove("ModuleEventID");
				userHash.Add("ModuleEventID", iModuleStatusEventID);
				userHash.Remove("ModuleID");
				userHash.Add("ModuleID", iModuleStatusModule);
				userHash.Remove("ModuleSection");
				userHash.Add("ModuleSection", iModuleStatusSection);
				userHash.Remove("ModulePoolID");
				userHash.Add("ModulePoolID", iModuleStatusPoolID);
				userHash.Remove("ModuleItem");
				userHash.Add("ModuleItem", iModuleStatusItem);
				userHash.Remove("ModulePhase");
				userHash.Add("ModulePhase", iModuleStatusPhase);
				userHash.Remove("ModuleBegan");
				userHash.Add("ModuleBegan", lModuleStatusModuleBegan);
				userHash.Remove("ModuleSectionBegan");
				userHash.Add("ModuleSectionBegan", lModuleStatusSectionBegan);
				userHash.Remove("ModuleItemBegan");
				userHash.Add("ModuleItemBegan", lModuleStatusItemBegan);
				userHash.Remove("ModuleTry");
				userHash.Add("ModuleTry", iModuleStatusTry);
				userHash.Remove("ModuleRound");
				userHash.Add("ModuleRound", iModuleStatusRound);

				return true;
			}

			// A long local, so the three timestamp keys also get boxed longs on this path. Readers
			// can then unbox them with one type whatever the outcome.
			long lTemp = -1;

			// Every status key is set to -1 as a marker, replacing any value left from an earlier
			// call on this userHash.
			userHash.Remove("ModuleLaunchMode");
			userHash.Add("ModuleLaunchMode", -1);
			userHash.Remove("ModuleMode");
			userHash.Add("ModuleMode", -1);
			userHash.Remove("ModuleReturnToEventID");
			userHash.Add("ModuleReturnToEventID", -1);
			userHash.Remove("ModuleEventID");
			userHash.Add("ModuleEventID", -1);
			userHash.Remove("ModuleID");
			userHash.Add("ModuleID", -1);
			userHash.Remove("ModuleSection");
			userHash.Add("ModuleSection", -1);
			userHash.Remove("ModulePoolID");
			userHash.Add("ModulePoolID", -1);
			userHash.Remove("ModuleItem");
			userHash.Add("ModuleItem", -1);
			userHash.Remove("ModulePhase");
			userHash.Add("ModulePhase", -1);
			userHash.Remove("ModuleBegan");
			userHash.Add("ModuleBegan", lTemp);
			userHash.Remove("ModuleSectionBegan");
			userHash.Add("ModuleSectionBegan", lTemp);
			userHash.Remove("ModuleItemBegan");
			userHash.Add("ModuleItemBegan", lTemp);
			userHash.Remove("ModuleTry");
			userHash.Add("ModuleTry", -1);
			userHash.Remove("ModuleRound");
			userHash.Add("ModuleRound", -1);

			// The module and section settings that the module commands read before their own
			// no-module branch are written as -1 too, unless a module of this request loaded them.
			string[] sSettingKeys = {"ModuleCriterion", "ModuleReviewing", "ModuleSectionCount", "ModuleType", "SectionPoolID",
				"SectionGeneration", "SectionCompetency", "SectionSkipping", "SectionOrigin", "SectionChanging", "SectionScoring"};
			// ContainsKey keeps any value already loaded. A key not yet present becomes a boxed
			// int -1, so readers can unbox it with (int) without a null check.
			for (int i = 0; i < sSettingKeys.Length; i++)
			{
				if (!userHash.ContainsKey(sSettingKeys[i])) userHash.Add(sSettingKeys[i], -1);
			}

			// False only tells the caller that no status row with a positive UserID was found.
			// userHash has still been filled with the markers.
			return false;
		} // end of fillHashWithModuleStatusValues method


        /// <summary>
        /// This utility method returns the number of sections in a module whose module ID is passed in.
        /// </summary>
        public Int32 getNumberOfSectionsInModule(string sModuleID, Hashtable userHash)
		{
			// Returns 0 for a non-numeric ID, and for a module with no rows above Section 1.
			int iNumberOfSections = 0;

			int iModuleID;
			if (!int.TryParse(sModuleID, out iModuleID))
			{
				return iNumberOfSections;
			}
			// Counts rows above Section 1: a module with sections 1 to 4 gives 3, and a module
			// with only section 1 gives 0. Every such row is counted, so duplicate section numbers
			// add to the total.
			string sSQL = "Select * from Modules where ModuleID = " + iModuleID + " and Section > 1";
            SqlDataReader dr = SubmitSqlExecuteReader(sSQL, true, userHash);
			if (!dr.Read())
			{
				//problem, so return 0
				if (dr != null)
				{
					dr.Close();
				}
				return iNumberOfSections;
			}
			// The row already consumed by the Read above is counted here, before the loop reads
			// the rest.
			iNumberOfSections++;
			while (dr.Read())
			{
				iNumberOfSections++;
			}
			dr.Close();
			return iNumberOfSections;
        } // end of getNumberOfSectionsInModule method


 		/// <summary>
 		/// Looks up a module's type in ModuleIndex. fillHashWithModuleSectionParameters caches the
 		/// result under ModuleType.
 		/// </summary>
 		public int GetModuleType(string sModuleID, Hashtable userHash)
		{
			// Stays -1 when the ID is not numeric or no ModuleIndex row is found.
			int iModuleType = -1;
			int iModuleID;
			if (!int.TryParse(sModuleID, out iModuleID))
			{
				return iModuleType;
			}
			string sSQL = "Select ModuleType from ModuleIndex where ModuleID = " + iModuleID;
			// The scalar is the ModuleType of the first row returned. A null result keeps -1, and
			// the (int) unboxing requires the column to be an int.
			object oValue = SubmitSqlExecuteScalar(sSQL, userHash);
			if (oValue != null)
			{
				iModuleType = (int)oValue;
			}
			return iModuleType;
		} // end of GetModuleType method

        
	} // end of public class Exam : Utility
} // end of namespace Serf
