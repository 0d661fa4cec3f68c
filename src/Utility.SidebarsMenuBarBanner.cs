using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Serf
{
    public partial class Utility
    {
        /// <summary>
        /// This method adds an ItemID to the "LSV" arraylist, which holds the left column items (left sidebars)
        /// that are to be displayed in the left column, unless the ItemID is already in the list.  The first position
        /// of the arraylist holds the position of the default left sidebar.  Similar methods exist for the sidebar
        /// facility generally, for (1) right column sidebars, (2) left column sidebars, and (3) banners.
        ///
        /// In other words, it controls what's in the LSV arraylist.
        ///
        /// Ditto for the right column, and its arraylist, in methods found below.
        /// </summary>
        public void AddLeftSidebarToLeftSidebarArrayList(string sItemID, Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["LSV"];
            bool bFound = false;

            // Index 0 holds the position of the default sidebar, not an item ID, so the duplicate
            // search begins at 1. A list of one element has no items to check.
            if (myArrayList.Count > 1)
            {
                for (int i = 1; i < myArrayList.Count; i++)
                {
                    // IDs are compared as strings, so an ID given with leading zeros or spaces
                    // does not match. Convert.ToInt32 then accepts it and adds it again. A sItemID
                    // that is not numeric throws when it is converted.
                    if (((int)myArrayList[i]).ToString().Equals(sItemID))
                    {
                        bFound = true;
                    }
                }
            }

            if (!bFound)
            {
                int iItemID = Convert.ToInt32(sItemID);
                myArrayList.Add(iItemID);

                // The same list object is put back under its key. Each Remove/Add pair in this
                // file keeps this shape, and Remove is needed first because Hashtable.Add throws
                // if the key is already present.
                userHash.Remove("LSV");
                userHash.Add("LSV", myArrayList);
            }
        }

        /// <summary>
        /// See above -- this routine sets the first position of the left sidebar arraylist, which holds the position
        /// of the default left sidebar, to Below.
        /// </summary>
        public void PositionDefaultLeftSidebarBelow(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["LSV"];

            // Only slot 0 changes here, and the sidebar item IDs after it stay in place.
            myArrayList[0] = c.POSITION_ITEM_BELOW;
            userHash.Remove("LSV");
            userHash.Add("LSV", myArrayList);
        }

        /// <summary>
        /// See comments above.
        /// </summary>
        public void PositionDefaultLeftSidebarAbove(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["LSV"];

            myArrayList[0] = c.POSITION_ITEM_ABOVE;
            userHash.Remove("LSV");
            userHash.Add("LSV", myArrayList);
        }

        /// <summary>
        /// See comments above.  Also removes any substitute default left sidebar from the arraylist.
        /// </summary>
        public void SuppressDefaultLeftSidebar(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["LSV"];

            myArrayList[0] = c.POSITION_ITEM_SUPPRESS;
            userHash.Remove("LSV");
            userHash.Add("LSV", myArrayList);

            // Suppressing the default also removes every list entry equal to the ID stored under
            // CustomLeftSidebar, so that no substitute default is still shown.
            RemoveSubsitituteDefaultObjectFromArrayList("CustomLeftSidebar", myArrayList, userHash);
        }

        /// <summary>
        /// We've got an arraylist of item IDs that are left sidebars ("left column items"), stored in the LSV arraylist.  Here we
        /// take all of them out...
        /// </summary>
        public void RemoveAllLeftSidebarsFromLeftSidebarArrayList(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["LSV"];

            if (myArrayList.Count > 1)
            {
                int iCount = myArrayList.Count;
                // The count is taken once before the loop, and removing at index 1 each time
                // clears everything but slot 0. The position setting survives.
                for (int i = 1; i < iCount; i++)
                {
                    myArrayList.RemoveAt(1);
                }
            }

            userHash.Remove("LSV");
            userHash.Add("LSV", myArrayList);
        }

        /// <summary>
        /// We've got an arraylist of item IDs that are right sidebars ("right column items"), stored in the RSV arraylist.  Here we
        /// take all of them and actually display them.  This isn't quite the same as a lot of the other AppendArrayListFromOtherArrayList
        /// type routines (such as AppendMenuBarsfromMenuBarArrayList etc.) since those attempt to display any item that is suppressed,
        /// whereas this one does not.  There is a reason here for that, because with right sidebars, items can be both really
        /// displayed elsewhere (on the course page, typically, or a general information page) as well being in the right sidebar.
        /// This would normally indicate an error condition, in which case we wouldn't necessarily want to get all fancy here and do
        /// the suppress intelligence upstream of here that we do for the other kinds of items.
        /// </summary>
        public void AppendRightSidebarsFromRightSidebarArrayList(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList myArrayList = (ArrayList)userHash["RSV"];

            // With only the position slot present, there are no sidebar items to display.
            if (myArrayList.Count < 2)
            {
                return;
            }

            Item myItem = new Item();
            int iWidth = c.DISPLAYforSYLLABUS;  // Because we're in a table cell here, we don't want 100% width that a DisplayforSyllabus display would normally give us...
            int iIndentLevel = 3;               // To create some whitespace just to the left of the items
            string sStartDateTime = "";         // We want to display all the time
            string sStopDateTime = "";          // We want to display all the time
            int iItemID = 0;

            // Every listed item is shown with no start or stop date limit, in list order from
            // index 1.
            for (int i = 1; i < myArrayList.Count; i++)
            {
                iItemID = (int)myArrayList[i];
                myItem.HtmlDisplayItem(iItemID.ToString(), iWidth, 0, iIndentLevel, sStartDateTime, sStopDateTime, "", "",
                    "", "", "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// This method is the counterpart of the one above that does this for the left sidebar column...
        /// </summary>
        public void AddRightSidebarToRightSidebarArrayList(string sItemID, Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["RSV"];
            bool bFound = false;

            if (myArrayList.Count > 1)
            {
                for (int i = 1; i < myArrayList.Count; i++)
                {
                    if (((int)myArrayList[i]).ToString().Equals(sItemID))
                    {
                        bFound = true;
                    }
                }
            }

            if (!bFound)
            {
                int iItemID = Convert.ToInt32(sItemID);
                myArrayList.Add(iItemID);

                userHash.Remove("RSV");
                userHash.Add("RSV", myArrayList);
            }
        }

        public void PositionDefaultRightSidebarBelow(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["RSV"];

            myArrayList[0] = c.POSITION_ITEM_BELOW;
            userHash.Remove("RSV");
            userHash.Add("RSV", myArrayList);
        }

        public void PositionDefaultRightSidebarAbove(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["RSV"];

            myArrayList[0] = c.POSITION_ITEM_ABOVE;
            userHash.Remove("RSV");
            userHash.Add("RSV", myArrayList);
        }

        public void SuppressDefaultRightSidebar(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["RSV"];

            myArrayList[0] = c.POSITION_ITEM_SUPPRESS;
            userHash.Remove("RSV");
            userHash.Add("RSV", myArrayList);

            RemoveSubsitituteDefaultObjectFromArrayList("CustomRightSidebar", myArrayList, userHash);
        }

        public void RemoveAllRightSidebarsFromRightSidebarArrayList(Hashtable userHash)
        {
            ArrayList myArrayList = (ArrayList)userHash["RSV"];

            if (myArrayList.Count > 1)
            {
                int iCount = myArrayList.Count;
                for (int i = 1; i < iCount; i++)
                {
                    myArrayList.RemoveAt(1);
                }
            }

            userHash.Remove("RSV");
            userHash.Add("RSV", myArrayList);
        }

        /// <summary>
        /// Brief method that removes a substitute default object (such as a substitute default Menu Bar or
        /// substitute default Banner) when desired.
        /// </summary>
        public void RemoveSubsitituteDefaultObjectFromArrayList(string sKey, ArrayList objectArrayList, Hashtable userHash)
        {
            string sSubstituteObject = (string)userHash[sKey];
            bool bFound;

            // A missing key, an empty string, and "0" all mean that no substitute is set, so the
            // list is left as it is.
            if ((sSubstituteObject != null) && (!sSubstituteObject.Equals("0")) && (sSubstituteObject.Length > 0))
            {
                bool bDone = false;
                // Each pass removes at most one match, because bFound blocks any more removals
                // once the list has shifted. Passes repeat until one finds none, so every
                // duplicate is removed. This search also covers index 0, which is the position
                // slot.
                while (!bDone)
                {
                    bFound = false;
                    for (int i = 0; i < objectArrayList.Count; i++)
                    {
                        if ((((int)objectArrayList[i]).ToString().Equals(sSubstituteObject)) && !bFound)
                        {
                            objectArrayList.RemoveAt(i);
                            bFound = true;
                        }
                    }
                    if (!bFound)
                    {
                        bDone = true;
                    }
                }
            }
        }

        /// <summary>
        /// Brief method that grabs the "most recent" copy and paste variables values assigned and puts them
        /// into the user's Hashtable so that they are preserved from one interaction to the next.
        /// </summary>
        public void TransferCopyAndPasteSettingsToUserHash(Hashtable userHash)
        {
            int iUser = (int)userHash["ID"];
            int iEventCopySyllabusID = 0;
            int iEventCopyStartPosition = 0;
            int iEventCopyStopPosition = 0;
            int iItemCopyItemID = 0;
            int iItemCopyStartPosition = 0;
            int iItemCopyStopPosition = 0;
            String sSelect = "";

            // Select * returns every CopyPaste row for the user. If there is more than one, the
            // loop keeps the values of the last row read. With no rows, all six settings stay 0.
            sSelect = "Select * from CopyPaste where UserID = " + iUser;
            SqlDataReader myDataReader = SubmitSqlExecuteReader(sSelect, true, userHash);
            // The first Read is done before the loop, and each pass ends by reading the next row,
            // so every row is visited exactly once.
            if (myDataReader.Read())
            {
                bool continueLoop = true;
                while (continueLoop)
                {
                    iEventCopySyllabusID = (int)myDataReader["EventCopySyllabusID"];
                    iEventCopyStartPosition = (int)myDataReader["EventCopyStartPosition"];
                    iEventCopyStopPosition = (int)myDataReader["EventCopyStopPosition"];
                    iItemCopyItemID = (int)myDataReader["ItemCopyItemID"];
                    iItemCopyStartPosition = (int)myDataReader["ItemCopyStartPosition"];
                    iItemCopyStopPosition = (int)myDataReader["ItemCopyStopPosition"];
                    continueLoop = myDataReader.Read();
                }
            }

            if (myDataReader != null)
            {
                myDataReader.Close();
            }

            // All six keys are always rewritten, so values left over from an earlier interaction
            // are replaced even when no row is found.
            userHash.Remove("EventCopySyllabusID");
            userHash.Add("EventCopySyllabusID", iEventCopySyllabusID);
            userHash.Remove("EventCopyStartPosition");
            userHash.Add("EventCopyStartPosition", iEventCopyStartPosition);
            userHash.Remove("EventCopyStopPosition");
            userHash.Add("EventCopyStopPosition", iEventCopyStopPosition);
            userHash.Remove("ItemCopyItemID");
            userHash.Add("ItemCopyItemID", iItemCopyItemID);
            userHash.Remove("ItemCopyStartPosition");
            userHash.Add("ItemCopyStartPosition", iItemCopyStartPosition);
            userHash.Remove("ItemCopyStopPosition");
            userHash.Add("ItemCopyStopPosition", iItemCopyStopPosition);
        }

        /// <summary>
        /// Brief method that puts the default grade percentage thresholds (A+ through F)
        /// into the user's Hashtable.
        /// </summary>
        public void LoadUserHashWithGradePercentageThresholds(Hashtable userHash)
        {
            // The thresholds are stored as strings, not numbers, from 100 for A+ down to 59 for F,
            // with each letter about 3 to 4 points apart.
            userHash.Remove("A+GradePercent");
            userHash.Add("A+GradePercent", "100");

            userHash.Remove("AGradePercent");
            userHash.Add("AGradePercent", "96");

            userHash.Remove("A-GradePercent");
            userHash.Add("A-GradePercent", "93");

            userHash.Remove("B+GradePercent");
            userHash.Add("B+GradePercent", "89");

            userHash.Remove("BGradePercent");
            userHash.Add("BGradePercent", "86");

            userHash.Remove("B-GradePercent");
            userHash.Add("B-GradePercent", "83");

            userHash.Remove("C+GradePercent");
            userHash.Add("C+GradePercent", "79");

            userHash.Remove("CGradePercent");
            userHash.Add("CGradePercent", "76");

            userHash.Remove("C-GradePercent");
            userHash.Add("C-GradePercent", "73");

            userHash.Remove("D+GradePercent");
            userHash.Add("D+GradePercent", "69");

            userHash.Remove("DGradePercent");
            userHash.Add("DGradePercent", "66");

            userHash.Remove("D-GradePercent");
            userHash.Add("D-GradePercent", "63");

            userHash.Remove("FGradePercent");
            userHash.Add("FGradePercent", "59");
        }

        /// <summary>
        /// Brief methods that interrogates a styleparm in the user's hash, NoMenuBarLogon, and sees if we're to
        /// suppress the Menu Bar that normally shows up near the top of most pages -- including the logon page.
        /// Similar methods exist for banners and trailers.
        /// </summary>
        public void SuppressMenuBarIfLogonSuppressStyleParmSaysTo(Hashtable userHash)
        {
            string sValue = (string)userHash["NoMenuBarLogon"];
            // The comparison ignores case, so "Yes" and "YES" also suppress. Any other value, or a
            // missing key, leaves the menu bar as it is.
            if ((sValue != null) && (sValue.ToLower().Equals("yes")))
            {
                SuppressDefaultMenuBar(userHash);
            }
        }
        public void SuppressBannerIfLogonSuppressStyleParmSaysTo(Hashtable userHash)
        {
            string sValue = (string)userHash["NoBannerLogon"];
            if ((sValue != null) && (sValue.ToLower().Equals("yes")))
            {
                SuppressDefaultBanner(userHash);
            }
        }
        public void SuppressTrailerIfLogonSuppressStyleParmSaysTo(Hashtable userHash)
        {
            string sValue = (string)userHash["NoTrailerLogon"];
            if ((sValue != null) && (sValue.ToLower().Equals("yes")))
            {
                SuppressDefaultTrailer(userHash);
            }
        }

        #region "General Page Head and Tail Handlers" 

        /// <summary>
        /// Brief method that handles the Virgin Request event -- where someone hits F5 or clicks "Refresh" or whatever
        /// -- or starts out the day going to the site's default page...
        /// </summary>
        public void VirginRequest(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The order here matters. The session is cleared first and the critical style values
            // are loaded before the page begins. Style parameters for style 0 are loaded before
            // the suppress checks read NoMenuBarLogon and the related keys.
            ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
            FillHashWithCriticalStyleValues(userHash);
            BeginHtmlFile(responseBodyArrayList, true, userHash);

            FillHashWithStyleParameters(0, userHash, userHash);
            SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
            SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
            SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

            // We want the logon post to be a post to the main site URL
            string sLogonForm = "http://" + c.sMyIPAddress + "/Default.aspx?HomePage";

            BeginHtmlForm("post", c.bCenteringDueToSidebar, sLogonForm, responseBodyArrayList);

            // The menu bar is written before the banner, so that repositioning it can shift
            // BRstartsAt for the banner inserted after it.
            AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
            DisplayLogonBroadcastMessage(userHash, responseBodyArrayList);
            AppendHtmlBanner(userHash, 0, responseBodyArrayList);
            AppendHtmlLogonForm(true, userHash, responseBodyArrayList);
            ConcludeHtmlForm(c.bCenteringDueToSidebar, responseBodyArrayList); // Closes <form>...</form> tags

            // The header is built after the body lines, so it can draw on the style and position
            // values set while they were appended.
            CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);

            ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Begins the html output: sets the content type and caching, builds the body color attributes
        /// from the style parameters, prepares the customized menu bar, banner and sidebar arraylists,
        /// and adds the style sheet links.
        /// </summary>
        public void BeginHtmlFile(ArrayList responseBodyArrayList, bool bNoCache, Hashtable userHash)
        {
            HttpResponse Response = (HttpResponse)userHash["HttpResponse"];
            HttpRequest myRequest = (HttpRequest)userHash["HttpRequest"];

            Response.ContentType = "text/html; charset=UTF-8";
            string path = myRequest.Url.ToString();
            string buffer = "";

            if (bNoCache)
            {
                // Expiring the page at the current time stops browsers from showing a cached copy
                // of the logon page.
                Response.ExpiresAbsolute = DateTime.Now;
            }

            // Control the body page generation -- what colors, what background, what special background
            // features (such as a marquee ticker) there may be, etc.
            string sScreenTextColor = (string)userHash["ScreenTextColor"];
            if ((sScreenTextColor != null) && (sScreenTextColor.CompareTo("") != 0))
            {
                // Colors given without a leading "#" have one added, so "ff0000" becomes
                // "#ff0000".
                if (!sScreenTextColor.StartsWith("#"))
                {
                    sScreenTextColor = "#" + sScreenTextColor;
                }
                buffer += "text=\"" + sScreenTextColor + "\"";
            }
            else
            {
                buffer += "text=\"#000000\"";
            }

            string sScreenBackgroundColor = (string)userHash["ScreenBG"];
            string sFolderLocation;
            if ((sScreenBackgroundColor != null) && (sScreenBackgroundColor.CompareTo("") != 0))
            {
                // A ScreenBG value ending in gif or jpg is treated as a background image rather
                // than a color. Relative paths are prefixed with the site's web directory URL.
                if ((sScreenBackgroundColor.ToLower().EndsWith("gif")) || (sScreenBackgroundColor.ToLower().EndsWith("jpg")))
                {
                    sFolderLocation = c.sSerfWebDirectoryURL;
                    buffer += " background=\"";
                    if (sScreenBackgroundColor != null && !sScreenBackgroundColor.StartsWith("http"))
                    {
                        buffer += sFolderLocation;
                    }
                    buffer += sScreenBackgroundColor + "\"";
                }
                else
                {
                    if (!sScreenBackgroundColor.StartsWith("#"))
                    {
                        sScreenBackgroundColor = "#" + sScreenBackgroundColor;
                    }
                    buffer += " bgcolor=\"" + sScreenBackgroundColor + "\"";
                }
            }
            else
            {
                buffer += " bgcolor=\"#ffffff\"";
            }

            string sLinksColor = (string)userHash["LinksColor"];
            string sVisitedColor = (string)userHash["VisitedColor"];
            string sActiveColor = (string)userHash["ActiveColor"];

            if ((sLinksColor != null) && (sLinksColor.CompareTo("") != 0))
            {
                if (!sLinksColor.StartsWith("#"))
                {
                    sLinksColor = "#" + sLinksColor;
                }
                buffer += " link=\"" + sLinksColor + "\"";
            }
            if ((sVisitedColor != null) && (sVisitedColor.CompareTo("") != 0))
            {
                if (!sVisitedColor.StartsWith("#"))
                {
                    sVisitedColor = "#" + sVisitedColor;
                }
                buffer += " vlink=\"" + sVisitedColor + "\"";
            }
            if ((sActiveColor != null) && (sActiveColor.CompareTo("") != 0))
            {
                if (!sActiveColor.StartsWith("#"))
                {
                    sActiveColor = "#" + sActiveColor;
                }
                buffer += " alink=\"" + sActiveColor + "\"";
            }

            // The menu bar, banner and sidebar lists are set up here, before any Append method
            // reads slot 0 of MBV, BRV, LSV or RSV.
            InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);
            LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer(userHash);

            // Include style sheets...
            string sStyleSheet1 = (string)userHash["StyleSheet1"];
            if (sStyleSheet1 != null)
            {
                // This assignment overwrites the body attribute string built above, so those color
                // attributes are not written out here.
                buffer = "<LINK REL=stylesheet HREF=\"";
                if (!sStyleSheet1.StartsWith("http"))
                {
                    buffer += c.sSerfWebDirectoryURL;
                }
                buffer += sStyleSheet1 + "\" TYPE=\"text/css\">\r";
                responseBodyArrayList.Add(buffer);
            }
            string sStyleSheet2 = (string)userHash["StyleSheet2"];
            if (sStyleSheet2 != null)
            {
                buffer = "<LINK REL=stylesheet HREF=\"";
                if (!sStyleSheet2.StartsWith("http"))
                {
                    buffer += c.sSerfWebDirectoryURL;
                }
                buffer += sStyleSheet2 + "\" TYPE=\"text/css\">\r";
                responseBodyArrayList.Add(buffer);
            }
            string sStyleSheet3 = (string)userHash["StyleSheet3"];
            if (sStyleSheet3 != null)
            {
                buffer = "<LINK REL=stylesheet HREF=\"";
                if (!sStyleSheet3.StartsWith("http"))
                {
                    buffer += c.sSerfWebDirectoryURL;
                }
                buffer += sStyleSheet3 + "\" TYPE=\"text/css\">\r";
                responseBodyArrayList.Add(buffer);
            }
        }

        public void BeginHtmlForm(string sMethod, bool bCenter, string sAction, ArrayList responseBodyArrayList)
        {
            string buffer = "";

            // The opening center tag is paired with the closing one in ConcludeHtmlForm, so
            // callers must pass the same bCenter to both.
            if (bCenter)
            {
                buffer = "<center>";
            }

            buffer += "<form method=\"" + sMethod + "\" action=\"" + sAction + "\">\r";
            responseBodyArrayList.Add(buffer);
        }

        public void BeginHtmlMultipartForm(string sMethod, bool bCenter, string sAction, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string buffer = "";

            if (bCenter)
            {
                buffer = "<center>";
            }

            buffer += "<form method=\"" + sMethod + "\" action=\"" + sAction + "\" enctype=\"multipart/form-data\">\r";
            responseBodyArrayList.Add(buffer);
        }

        public void ConcludeHtmlForm(bool bCenter, ArrayList responseBodyArrayList)
        {
            string buffer = "</form>";

            if (bCenter)
            {
                buffer += "</center>";
            }

            buffer += "\r";

            responseBodyArrayList.Add(buffer);
        }

        /// <summary>
        /// Brief method that outputs the menubar graphic icons (up to 10 images) that appear at
        /// the top of most pages and lets the user move around the directory tree prescribed by the
        /// Items table.  To do this, it also processes any items that are marked for display as items
        /// of ReferenceKind of "Menu Bar" and adds those to a local arraylist -- before the images, or,
        /// if their Position Attribute says Below, after the images.
        ///
        /// There are other methods that show other kinds of things like menu bars, such as the control panel, banner, and
        /// sidebar methods in parallel with this.  This one is the main one that controls placing the
        /// actual menu bars on the page...
        /// </summary>
        public void AppendHtmlMenuBar(Hashtable userHash, int iMenuKind, ArrayList responseBodyArrayList)
        {
            ArrayList menuBarXArrayList = (ArrayList)userHash["MBV"];
            int iMenuBarPosition = c.POSITION_ITEM_NORMALLY;
            if (menuBarXArrayList != null)
            {
                // Slot 0 of MBV holds the position of the default menu bar. When no list exists,
                // the position defaults to normal.
                iMenuBarPosition = (int)menuBarXArrayList[0];
            }
            ArrayList myArrayList = new ArrayList();
            if (menuBarXArrayList != null && menuBarXArrayList.Count > 1)
            {
                // Custom menu bar items come before the images for Above, Normal and Suppress, and
                // after them only for Below.
                if ((iMenuBarPosition == c.POSITION_ITEM_ABOVE) || (iMenuBarPosition == c.POSITION_ITEM_NORMALLY) ||
                    (iMenuBarPosition == c.POSITION_ITEM_SUPPRESS))
                {
                    AppendMenuBarsFromMenuBarArrayList(userHash, myArrayList);
                }
            }

            if (iMenuBarPosition != c.POSITION_ITEM_SUPPRESS)
            {
                string sProp = null;
                int i = 0;
                // The arrays have 11 slots, so indexes 1 to 10 match the numeric suffixes of the
                // MenuBitmap keys. Slot 0 is never used.
                string[] sImage = new string[11];
                string[] sLink = new string[11];
                string[] sWidth = new string[11];
                string[] sHeight = new string[11];
                for (i = 1; i <= 10; i++)
                {
                    sProp = "MenuBitmap" + i;
                    sImage[i] = (string)userHash[sProp];
                    sProp = "MenuLink" + i;
                    sLink[i] = (string)userHash[sProp];
                    sProp = "MenuBitmap" + i + "Width";
                    sWidth[i] = (string)userHash[sProp];
                    sProp = "MenuBitmap" + i + "Height";
                    sHeight[i] = (string)userHash[sProp];
                }

                string sHTML = null;
                string sFolderLocation = c.sSerfWebDirectoryURL;
                BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 0, 0, "", "", myArrayList);
                sHTML = "<tr>";
                for (i = 1; i <= 10; i++)
                {
                    if (sImage[i] != null && sImage[i].CompareTo("") != 0)
                    {
                        sHTML += "<td>";
                        // A link of "-1" means the image is shown without a link. Links that do
                        // not start with http, news or mailto are treated as query strings on this
                        // site's Default.aspx.
                        if (sLink[i] != null && sLink[i].CompareTo("") != 0 && sLink[i].CompareTo("-1") != 0)
                        {
                            sHTML += "<a href=\"";
                            if (!sLink[i].ToLower().StartsWith("http") && (!sLink[i].ToLower().StartsWith("news")) && (!sLink[i].ToLower().StartsWith("mailto")))
                            {
                                sHTML += "http://" + c.sMyIPAddress + "/Default.aspx?";
                            }
                            sHTML += sLink[i] + "\"";
                            // Logon and logout links open in the top frame, so the whole window
                            // changes rather than a single frame.
                            if (sLink[i].ToLower().EndsWith("logout") || (sLink[i].ToLower().EndsWith("logon")))
                            {
                                sHTML += " target=\"_top\"";
                            }
                            sHTML += ">";
                        }
                        sHTML += "<img src=\"";
                        if (!sImage[i].ToLower().StartsWith("http"))
                        {
                            sHTML += sFolderLocation;
                        }
                        sHTML += sImage[i] + "\" border=0";
                        if (sWidth[i] != null && sWidth[i].CompareTo("") != 0)
                        {
                            sHTML += " width=" + sWidth[i];
                        }
                        if (sHeight[i] != null && sHeight[i].CompareTo("") != 0)
                        {
                            sHTML += " height=" + sHeight[i];
                        }
                        string sAlt = "MenuBitmap" + i + "AltText";
                        sHTML = AppendAltTextTag(sHTML, sAlt, userHash);
                        sHTML += ">";
                        // This closing test does not exclude "-1", unlike the opening test above.
                        // A link of "-1" therefore gets a closing tag with no matching opening
                        // tag.
                        if (sLink[i] != null && sLink[i].CompareTo("") != 0)
                        {
                            sHTML += "</a>";
                        }
                        sHTML += "</td>\r";
                        myArrayList.Add(sHTML);
                        sHTML = "";
                    }
                }
                sHTML = "</tr></table>";
                if (c.bCenteringDueToSidebar)
                {
                    sHTML += "</center>";
                }
                sHTML += "\r";
                myArrayList.Add(sHTML);
                AppendHtmlTransparentSpacer(5, userHash, myArrayList);
            }

            if (menuBarXArrayList != null && menuBarXArrayList.Count > 1 && iMenuBarPosition == c.POSITION_ITEM_BELOW)
            {
                AppendMenuBarsFromMenuBarArrayList(userHash, myArrayList);
            }

            // MBstartsAt and MBlines record where the menu bar block sits in the response and how
            // many lines it fills, so a later call can replace it in place. A start of -1 means
            // nothing has been placed yet, and the block is then appended at the end.
            int iArrayListLoc = (int)userHash["MBstartsAt"];
            int iArrayListLines = (int)userHash["MBlines"];

            int iOldIndex = responseBodyArrayList.Count;
            if (iArrayListLoc != -1)
            {
                iOldIndex = iArrayListLoc;
                if (iArrayListLines > 0)
                {
                    // Removing at the same index each time works because every removal shifts the
                    // following lines down by one. The old block must be fully removed before the
                    // new lines are inserted at that index.
                    for (int i = 0; i < iArrayListLines; i++)
                    {
                        responseBodyArrayList.RemoveAt(iOldIndex);
                    }
                }
            }
            int iArrayListInsertLines = 0;
            if (myArrayList.Count > 0)
            {
                int i;
                String myLine;
                for (i = 0; i < myArrayList.Count; i++)
                {
                    myLine = (string)myArrayList[i];
                    responseBodyArrayList.Insert(iOldIndex + i, myLine);
                    iArrayListInsertLines = iArrayListInsertLines + 1;
                }
            }

            // If we've inserted or deleted anything out of here we may possibly also need to move the Banner (if its location
            // was specified...)
            int iBannerStartsAt = (int)userHash["BRstartsAt"];
            if (iBannerStartsAt != -1)
            {
                // Shift the banner's recorded start by the net change in menu bar lines: the new
                // block's end minus the old block's end. For example, an old menu bar at 4 with 6
                // lines and a new one of 9 lines at 4 moves a banner recorded at 10 to 13.
                int iLinesToAdd = ((iOldIndex + iArrayListInsertLines) - (iArrayListLoc + iArrayListLines));
                if (iLinesToAdd != 0)
                {
                    int iNewBannerLoc = iBannerStartsAt + iLinesToAdd;
                    userHash.Remove("BRstartsAt");
                    userHash.Add("BRstartsAt", iNewBannerLoc);
                }
            }

            // These values must describe the block just written. Otherwise the next call would
            // delete the wrong lines, and the sidebars would be inserted in the wrong place.
            userHash.Remove("MBstartsAt");
            userHash.Add("MBstartsAt", iOldIndex);
            userHash.Remove("MBlines");
            userHash.Add("MBlines", iArrayListInsertLines);
        }

        public void DisplayLogonBroadcastMessage(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpResponse Response = (HttpResponse)userHash["HttpResponse"];

            string sTitle = "";
            string sMessage = "";

            int iStyle = 0;
            // A broadcast is shown only when a default style ID other than 0 exists. Title and
            // message are trimmed, and an empty message writes nothing, even if a title exists.
            int iEffectiveStyleID = GetSerfDefaultStyleID(userHash);
            if (iEffectiveStyleID != 0)
            {
                iStyle = iEffectiveStyleID;
            }

            if (iStyle != 0)
            {
                string sSelect = "Select Value from Styles where StyleID = " + iStyle + " and Parameter = 'BroadcastTitle'";
                object oValue = SubmitSqlExecuteScalar(sSelect, userHash);
                if (oValue != null)
                {
                    sTitle = (string)oValue;
                    sTitle = sTitle.Trim();
                }
                sSelect = "Select Value from Styles where StyleID = " + iStyle + " and Parameter = 'BroadcastMessage'";
                oValue = SubmitSqlExecuteScalar(sSelect, userHash);
                if (oValue != null)
                {
                    sMessage = (string)oValue;
                    sMessage = sMessage.Trim();
                }
            }

            if (sMessage.CompareTo("") != 0)
            {
                DisplayHtmlBroadcastMessage(sTitle, sMessage, userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Brief method that assembles the banner images that wind up near the top of the screen previously assembled.
        /// The basic work involved is to interrogate various style parameter dictionary values and build an
        /// internal html table.
        /// </summary>
        public void AppendHtmlBanner(Hashtable userHash, int iBannerKind, ArrayList responseBodyArrayList)
        {
            HttpResponse Response = (HttpResponse)userHash["HttpResponse"];

            ArrayList BannerXArrayList = (ArrayList)userHash["BRV"];
            int iBannerPosition = c.POSITION_ITEM_NORMALLY;
            if (BannerXArrayList != null)
            {
                iBannerPosition = (int)BannerXArrayList[0];
            }
            ArrayList myArrayList = new ArrayList();
            if (BannerXArrayList != null && BannerXArrayList.Count > 1)
            {
                if ((iBannerPosition == c.POSITION_ITEM_ABOVE) || (iBannerPosition == c.POSITION_ITEM_NORMALLY) ||
                    (iBannerPosition == c.POSITION_ITEM_SUPPRESS))
                {
                    AppendBannersFromBannerArrayList(userHash, myArrayList);
                }
            }

            if (iBannerPosition != c.POSITION_ITEM_SUPPRESS)
            {
                string sProp = null;
                string sImage1 = null;
                string sLink1 = null;
                int i = 0;
                string[] sImage = new string[6];
                string[] sLink = new string[6];
                string[] sWidth = new string[6];
                string[] sHeight = new string[6];
                // Banner kind 0 uses the Logon image keys, and any other kind uses the Course
                // keys. Each set has five images, indexed 1 to 5.
                if (iBannerKind == 0)
                {
                    sImage1 = "LogonBitmap";
                    sLink1 = "LogonLink";
                }
                else
                {
                    sImage1 = "CourseBitmap";
                    sLink1 = "CourseLink";
                }
                for (i = 1; i <= 5; i++)
                {
                    sProp = sImage1 + i;
                    sImage[i] = (string)userHash[sProp];
                    sProp = sLink1 + i;
                    sLink[i] = (string)userHash[sProp];
                    sProp = sImage1 + i + "Width";
                    sWidth[i] = (string)userHash[sProp];
                    sProp = sImage1 + i + "Height";
                    sHeight[i] = (string)userHash[sProp];
                }

                string sHTML = null;
                string sFolderLocation = c.sSerfWebDirectoryURL;

                BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 0, 0, "", "", myArrayList);
                sHTML = "<tr>";
                for (i = 1; i <= 5; i++)
                {
                    if (sImage[i] != null && sImage[i].CompareTo("") != 0)
                    {
                        sHTML += "<td>";
                        if (sLink[i] != null && sLink[i].CompareTo("") != 0)
                        {
                            // Banner links are written as given, without the site URL prefix that
                            // menu bar links get.
                            sHTML += "<a href=\"" + sLink[i] + "\">";
                        }
                        sHTML += "<img src=\"";
                        if (!sImage[i].ToLower().StartsWith("http"))
                        {
                            sHTML += sFolderLocation;
                        }
                        sHTML += sImage[i] + "\" border=0";
                        if (sWidth[i] != null && sWidth[i].CompareTo("") != 0)
                        {
                            sHTML += " width=" + sWidth[i];
                        }
                        if (sHeight[i] != null && sHeight[i].CompareTo("") != 0)
                        {
                            sHTML += " height=" + sHeight[i];
                        }
                        string sAlt = sImage1 + i + "AltText";
                        sHTML = AppendAltTextTag(sHTML, sAlt, userHash);
                        sHTML += ">";
                        if (sLink[i] != null && sLink[i].CompareTo("") != 0)
                        {
                            sHTML += "</a>";
                        }
                        sHTML += "</td>\r";
                        myArrayList.Add(sHTML);
                        sHTML = "";
                    }
                }
                sHTML = "</tr></table>";
                if (c.bCenteringDueToSidebar)
                {
                    sHTML += "</center>";
                }
                sHTML += "\r";
                myArrayList.Add(sHTML);
            }

            if (BannerXArrayList != null && BannerXArrayList.Count > 1 && iBannerPosition == c.POSITION_ITEM_BELOW)
            {
                AppendBannersFromBannerArrayList(userHash, myArrayList);
            }

            // Same replace-in-place scheme as the menu bar, keyed on BRstartsAt and BRlines. Any
            // menu bar placed above it has already shifted BRstartsAt, so this index is current.
            int iArrayListLoc = (int)userHash["BRstartsAt"];
            int iArrayListLines = (int)userHash["BRlines"];
            int iOldIndex = responseBodyArrayList.Count;
            if (iArrayListLoc != -1)
            {
                iOldIndex = iArrayListLoc;
                if (iArrayListLines > 0)
                {
                    for (int i = 0; i < iArrayListLines; i++)
                    {
                        responseBodyArrayList.RemoveAt(iOldIndex);
                    }
                }
            }
            int iArrayListInsertLines = 0;
            if (myArrayList.Count > 0)
            {
                for (int i = 0; i < myArrayList.Count; i++)
                {
                    string myLine = (string)myArrayList[i];
                    responseBodyArrayList.Insert(iOldIndex + i, myLine);
                    iArrayListInsertLines = iArrayListInsertLines + 1;
                }
            }
            userHash.Remove("BRstartsAt");
            userHash.Add("BRstartsAt", iOldIndex);
            userHash.Remove("BRlines");
            userHash.Add("BRlines", iArrayListInsertLines);
        }

        /// <summary>
        /// Brief method that displays left and right sidebars according to whether such sidebars are to be displayed
        /// at all and, if so, in what position.
        /// </summary>
        public void AppendHtmlLeftAndRightSidebars(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpResponse Response = (HttpResponse)userHash["HttpResponse"];

            bool bLeftSidebarsDisplayed = false;
            bool bRightSidebarsDisplayed = false;

            ArrayList LeftSidebarXArrayList = (ArrayList)userHash["LSV"];
            int iLeftSidebarPosition = c.POSITION_ITEM_NORMALLY;
            if (LeftSidebarXArrayList != null)
            {
                iLeftSidebarPosition = (int)LeftSidebarXArrayList[0];
            }
            ArrayList myLeftSidebarArrayList = new ArrayList();
            if (LeftSidebarXArrayList != null && LeftSidebarXArrayList.Count > 1)
            {
                if ((iLeftSidebarPosition == c.POSITION_ITEM_ABOVE) || (iLeftSidebarPosition == c.POSITION_ITEM_NORMALLY) ||
                    (iLeftSidebarPosition == c.POSITION_ITEM_SUPPRESS))
                {
                    AppendLeftSidebarsFromLeftSidebarArrayList(userHash, myLeftSidebarArrayList);
                }
            }

            if (LeftSidebarXArrayList != null && LeftSidebarXArrayList.Count > 1 && iLeftSidebarPosition == c.POSITION_ITEM_BELOW)
            {
                AppendLeftSidebarsFromLeftSidebarArrayList(userHash, myLeftSidebarArrayList);
            }

            string sTableBreak = "";
            if (myLeftSidebarArrayList.Count > 0)
            {
                int iOldIndex = 0;
                // The left sidebar table opens right after the banner block if one was placed,
                // otherwise right after the menu bar block, otherwise at the very start of the
                // response (index 0).
                int iArrayListLoc = (int)userHash["BRstartsAt"];
                if (iArrayListLoc != -1)
                {
                    int iArrayListLines = (int)userHash["BRlines"];
                    iOldIndex = iArrayListLoc + iArrayListLines;
                }
                else
                {
                    int iMenuBarStartsAt = (int)userHash["MBstartsAt"];
                    if (iMenuBarStartsAt != -1)
                    {
                        int iMenuBarLines = (int)userHash["MBlines"];
                        iOldIndex = iMenuBarStartsAt + iMenuBarLines;
                    }
                }
                sTableBreak = "<table border=0 cellspacing=0 cellpadding=0><tr><td align=left valign=top>";
                responseBodyArrayList.Insert(iOldIndex, sTableBreak);
                int i = 0;
                for (i = 0; i < myLeftSidebarArrayList.Count; i++)
                {
                    sTableBreak = (string)myLeftSidebarArrayList[i];
                    // Each sidebar line goes after the opening table line, so the offset is one
                    // more than the loop index. When the loop ends, i equals the number of lines,
                    // so the closing cell lands right after the last sidebar line.
                    responseBodyArrayList.Insert(i + iOldIndex + 1, sTableBreak);
                }
                sTableBreak = "</td><td align=left valign=top>";
                responseBodyArrayList.Insert(i + iOldIndex + 1, sTableBreak);

                bLeftSidebarsDisplayed = true;
            }

            ArrayList RightSidebarXArrayList = (ArrayList)userHash["RSV"];
            int iRightSidebarPosition = c.POSITION_ITEM_NORMALLY;
            if (RightSidebarXArrayList != null)
            {
                iRightSidebarPosition = (int)RightSidebarXArrayList[0];
            }
            // This list is reused to hold the right sidebar lines. Unlike the left side, these
            // lines are appended through AppendHtmlText instead of being inserted at a recorded
            // position.
            myLeftSidebarArrayList = new ArrayList();
            if (RightSidebarXArrayList != null && RightSidebarXArrayList.Count > 1)
            {
                if ((iRightSidebarPosition == c.POSITION_ITEM_ABOVE) || (iRightSidebarPosition == c.POSITION_ITEM_NORMALLY) ||
                    (iRightSidebarPosition == c.POSITION_ITEM_SUPPRESS))
                {
                    AppendRightSidebarsFromRightSidebarArrayList(userHash, myLeftSidebarArrayList);
                }
            }

            if (RightSidebarXArrayList != null && RightSidebarXArrayList.Count > 1 && iRightSidebarPosition == c.POSITION_ITEM_BELOW)
            {
                AppendRightSidebarsFromRightSidebarArrayList(userHash, myLeftSidebarArrayList);
            }

            if (myLeftSidebarArrayList.Count > 0)
            {
                sTableBreak = "";
                // If the left sidebar has already opened the shared table, the right sidebars only
                // add a new cell to it. Otherwise the table is opened here at the same place the
                // left sidebar would have used.
                if (!bLeftSidebarsDisplayed)
                {
                    int iOldIndex = 0;
                    int iArrayListLoc = (int)userHash["BRstartsAt"];
                    if (iArrayListLoc != -1)
                    {
                        int iArrayListLines = (int)userHash["BRlines"];
                        iOldIndex = iArrayListLoc + iArrayListLines;
                    }
                    else
                    {
                        int iMenuBarStartsAt = (int)userHash["MBstartsAt"];
                        if (iMenuBarStartsAt != -1)
                        {
                            int iMenuBarLines = (int)userHash["MBlines"];
                            iOldIndex = iMenuBarStartsAt + iMenuBarLines;
                        }
                    }
                    sTableBreak = "<table border=0 cellspacing=0 cellpadding=0><tr><td align=left valign=top>";
                    responseBodyArrayList.Insert(iOldIndex, sTableBreak);
                }

                sTableBreak = "</td><td align=left valign=top>";
                {
                    // The return value is not used here. The flag that closes the table is set
                    // once the cell break has been appended.
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTableBreak, false, responseBodyArrayList);
                    bRightSidebarsDisplayed = true;
                }

                int i = 0;
                for (i = 0; i < myLeftSidebarArrayList.Count; i++)
                {
                    sTableBreak = (string)myLeftSidebarArrayList[i];
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTableBreak, false, responseBodyArrayList);
                    }
                }
            }

            // One closing tag serves both columns, so it is written only when at least one of them
            // opened the table.
            if (bLeftSidebarsDisplayed || bRightSidebarsDisplayed)
            {
                sTableBreak = "</td></tr></table>";
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTableBreak, false, responseBodyArrayList);
                }
            }
        }
        #endregion
    }
}
