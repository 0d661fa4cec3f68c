/*
 * Turns an integer text code into a built-in English string for the application's pages, and
 * returns an empty string when the code has no entry. The one method first pushes the caller's
 * code past a fixed ascending list of numbers, then picks the text with a single large switch, so
 * from code 83 upward the case label that answers is larger than the code that asked for it. The
 * values are page titles, button and field labels, complete messages carrying HTML markup, and
 * sentence fragments whose leading and trailing spaces let them be joined with numbers, dates and
 * links. No state is kept between calls.
 */
using System;
using System.Data.Odbc;
using System.IO;

namespace Serf
{
    public partial class Translations : Utility
    {
        //------------------------------------------------------------------------
        public string GetSerfDefaultText( int iTransConstant )
        {
            // Any code without a case returns this empty string. That includes zero, negative
            // numbers and codes past the last TRANS_ code in c.
            string URESerfText = ""; //initializes return value
            // Working copy of the code. The skip loop raises it and the switch tests it, so after
            // the loop it holds a case label rather than the caller's number: a caller's 82 stays
            // 82, a caller's 83 becomes 84, and a caller's 764 becomes 775, the last label.
            int i;

            // The copy keeps iTransConstant unchanged while i is moved. The loop then walks the
            // ascending skip list and adds one for every entry at or below the running value, and
            // a bump can carry i onto the next entry, which then bumps it again. Trace for a
            // caller's 565: 83 gives 566, 502 gives 567, 566 gives 568, 567 gives 569, 569 gives
            // 570, and 572 is above 570, so label 570 answers. A value is always pushed past any
            // entry it reaches, so i never finishes on a skip-list number and none of those labels
            // can be selected.
            i = iTransConstant;
            // The TRANS_ codes in c run 1..764 without gaps, but the cases below leave 83 and 502
            // out and keep unused slots at 566, 567, 569, 572, 573, 575, 661, 718 and 719: step over them.
            foreach (int iUnusedCase in new int[] {83, 502, 566, 567, 569, 572, 573, 575, 661, 718, 719}) if (i >= iUnusedCase) i++;
            // The skip list has to stay in ascending order, because each test compares against the
            // already raised i. With 83 and 502 swapped, a caller's 501 would fail the 502 test,
            // then rise to 502 on the 83 test and stop on a label with no case, returning empty
            // instead of label 503. To retire a label, insert its number into the list at its
            // sorted place; every code that reached that label or a higher one then moves up one
            // label. A string appended as case 776 would answer code 765 while the list holds
            // eleven numbers.
            switch (i)
              {
                // Codes 1 to 82 sit below the first skip number and pass through unchanged, so for
                // this first run the code and the label are the same number. A code among the top
                // eleven int values wraps to a negative number during the bumps under the default
                // unchecked arithmetic and then matches no case; in a checked build the same
                // increment throws OverflowException instead.
                case 1:
                  // The trailing space keeps whatever text is appended after this one from running
                  // into the last word; trimming it would join the two.
                  URESerfText = "You are working on the course "; //uses this if not over-ridden
                  break;
                case 2:
                  // Many values are HTML fragments rather than plain text: this one carries center
                  // and br tags, so it only renders as laid out when written into the page
                  // unencoded. HTML-encoding the result would show the tags as literal characters.
                  URESerfText = "<center>To log on, enter your Serf name and password,<br>then press the Logon button.</center>"; //uses this if not over-ridden
                  break;
                case 3:
                  URESerfText = "Name"; //uses this if not over-ridden
                  break;
                case 4:
                  URESerfText = "Password"; //uses this if not over-ridden
                  break;
                case 5:
                  URESerfText = "Logon"; //uses this if not over-ridden
                  break;
                case 6:
                  // The link's quotes are escaped as \" because this is a regular string literal.
                  // The link target is fixed text inside the returned string, so nothing in this
                  // method adjusts it to the current page or address.
                  URESerfText = "<center><font size=-1>If you do not have a name and password, but you have been given a ticket to use Serf,<br>you need to <a href=\"Default.aspx?Ticket\">cash in the ticket</a> in order to get a Serf name and password.</font></center>"; //uses this if not over-ridden
                  break;
                case 7:
                  // Cases 7 to 12 are short page titles. Like the other labels they have no
                  // leading or trailing space, unlike the sentence fragments further down, which
                  // carry their own separators.
                  URESerfText = "Course Syllabus"; //uses this if not over-ridden
                  break;
                case 8:
                  URESerfText = "Current Class"; //uses this if not over-ridden
                  break;
                case 9:
                  URESerfText = "Categories Index"; //uses this if not over-ridden
                  break;
                case 10:
                  URESerfText = "Events Index"; //uses this if not over-ridden
                  break;
                case 11:
                  URESerfText = "Course Preamble"; //uses this if not over-ridden
                  break;
                case 12:
                  URESerfText = "Search Results"; //uses this if not over-ridden
                  break;
                case 13:
                  // Cases 13 and 14 are the two logon failures, one for an unrecognised name and
                  // password and one for a blank field. Each is a whole centered message, so it
                  // can be shown alone without any joining text.
                  URESerfText = "<center>Serf does not recognize the name and password you entered.  Please try again.</center>"; //uses this if not over-ridden
                  break;
                case 14:
                  URESerfText = "<center>You left a field blank on the logon page.  Please try again.</center>"; //uses this if not over-ridden
                  break;
                case 15:
                  URESerfText = "Ticket Validation"; //uses this if not over-ridden
                  break;
                case 16:
                  // The ticket page text is split across several codes: this introduction, the
                  // name labels at 17 and 18, the instructions at 19, and the Ticket and Submit
                  // labels at 20 and 21. Each is fetched by its own code, so the page can change
                  // one piece without the others.
                  URESerfText = "<center>If you have been given a Serf ticket in order to access a course,</center><center>you can use the ticket to get a Serf user name and password.</center><center>Type your first and last names into the spaces provided.</center>"; //uses this if not over-ridden
                  break;
                case 17:
                  URESerfText = "First Name"; //uses this if not over-ridden
                  break;
                case 18:
                  URESerfText = "Last Name"; //uses this if not over-ridden
                  break;
                case 19:
                  URESerfText = "<center>Type your ticket into the Ticket field, then press the Submit button.</center><center>To help keep your ticket secret, asterisks will appear when you type it.</center>"; //uses this if not over-ridden
                  break;
                case 20:
                  URESerfText = "Ticket"; //uses this if not over-ridden
                  break;
                case 21:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 22:
                  // Headings such as 22, 26, 28 and 29 sit beside longer centered bodies. The
                  // method keeps no link between a heading and a body; each code returns exactly
                  // one string, and pairing them is left to whoever asks for both.
                  URESerfText = "Ticket Not Validated"; //uses this if not over-ridden
                  break;
                case 23:
                  URESerfText = "<center>The ticket was not validated because the ticket form was invalid.</center><center>You must enter your first name, last name, and ticket</center><center>information on the ticket validation form.</center><center>Please scroll down and try again.</center>"; //uses this if not over-ridden
                  break;
                case 24:
                  URESerfText = "<center>The ticket was not validated because the Ticket form was incomplete.</center><center>You must enter your first name, last name, and ticket</center><center>information on the ticket validation form.</center><center>Please try again on the ticket form printed below.</center>"; //uses this if not over-ridden
                  break;
                case 25:
                  URESerfText = "<center>The ticket you entered is not a valid ticket.</center><center>Please try again on the ticket form printed below.</center><center>If you keep having trouble, check with your instructor</center><center>to make sure you have been given the proper ticket.</center>"; //uses this if not over-ridden
                  break;
                case 26:
                  URESerfText = "First Name Does Not Match"; //uses this if not over-ridden
                  break;
                case 27:
                  URESerfText = "<center>The name you entered does not match up with the</center><center>name of the person assigned to this ticket.</center><center>Please try again on the ticket form printed below.</center><center>If you keep having trouble, check with your instructor</center><center>to make sure you have been given the proper ticket.</center>"; //uses this if not over-ridden
                  break;
                case 28:
                  URESerfText = "Last Name Does Not Match"; //uses this if not over-ridden
                  break;
                case 29:
                  URESerfText = "Ticket Already Used"; //uses this if not over-ridden
                  break;
                case 30:
                  URESerfText = "<center>The ticket you entered has already been used,</center><center>and the person who used it has a Serf name and password.</center><center>If you think someone used your ticket improperly,</center><center>check with your course instructor.</center><center>If you recall using your ticket already, click the logout</center><center>button at the top of this page, and log on with the Serf name</center><center>and password you chose when you cashed in your ticket.</center><center>Otherwise, please try again on the ticket form printed below.</center>"; //uses this if not over-ridden
                  break;
                case 31:
                  URESerfText = "Select a Serf Name and Password"; //uses this if not over-ridden
                  break;
                case 32:
                  URESerfText = "<center>Serf recognizes you as the owner of the ticket you entered.  Welcome!</center><center>You may now choose a Serf name and password.<br></center><center>In the future, when you log on to Serf, you must type your</center><center>Serf name and password exactly as you enter them here.</center>"; //uses this if not over-ridden
                  break;
                case 33:
                  // This text stops mid-sentence after the word the, with no trailing space, so
                  // anything joined after it has to supply its own leading space. Case 35 ends the
                  // same way.
                  URESerfText = "<center>Congratulations! You have been approved to receive a demonstration logon into the"; //uses this if not over-ridden
                  break;
                case 34:
                  // Cases 34 and 36 return identical text. Each code is looked up on its own, so
                  // editing one leaves the other unchanged.
                  URESerfText = "<center>Before you can log on, you need to select a Serf name and password.<center>Please fill in the blanks to create your demonstration Serf name and password."; //uses this if not over-ridden
                  break;
                case 35:
                  URESerfText = "<center>Congratulations! You have been given a demonstration authoring logon into the"; //uses this if not over-ridden
                  break;
                case 36:
                  URESerfText = "<center>Before you can log on, you need to select a Serf name and password.<center>Please fill in the blanks to create your demonstration Serf name and password."; //uses this if not over-ridden
                  break;
                case 37:
                  URESerfText = "<center>Type your chosen password into the two password fields below.</center><center>The two fields must be identical in order for your password to be created.</center>"; //uses this if not over-ridden
                  break;
                case 38:
                  // The same word Password is returned for labels 4, 38 and 470, which callers
                  // reach with codes 4, 38 and 469, since 470 lies past the first skip number and
                  // so answers a code one lower.
                  URESerfText = "Password"; //uses this if not over-ridden
                  break;
                case 39:
                  URESerfText = "<center>By all means, please remember the Serf name and password you have chosen.</center><center>While it is possible for your Serf administrator to look these up if you</center><center>forget them, you should try your best to remember them on your own.</center><center>Click the Create button to create your new Serf name and password.</center>"; //uses this if not over-ridden
                  break;
                case 40:
                  URESerfText = "Create"; //uses this if not over-ridden
                  break;
                case 41:
                  URESerfText = "Name and Password Not Accepted"; //uses this if not over-ridden
                  break;
                case 42:
                  URESerfText = "<center>The name and password were not accepted because the</center><center>name and password creation form was invalid.</center><center>Please scroll down and start again.</center>"; //uses this if not over-ridden
                  break;
                case 43:
                  URESerfText = "<center>The name and password were not accepted because the</center><center>password creation form was incomplete.</center>"; //uses this if not over-ridden
                  break;
                case 44:
                  // Cases 44 and 45 are stand-alone closing lines, one pointing down the page and
                  // one to the browser Back button. Each carries its own center tags, so it can
                  // follow any centered body without further markup.
                  URESerfText = "<center>Please scroll down and try again.</center>"; //uses this if not over-ridden
                  break;
                case 45:
                  URESerfText = "<center>Please click your browser's back button and try again.</center>"; //uses this if not over-ridden
                  break;
                case 46:
                  URESerfText = "<center>The name and password were not accepted because the two</center><center>password fields did not match.  They must be identical.</center><center>Please scroll down and try again.</center>"; //uses this if not over-ridden
                  break;
                case 47:
                  // Cases 47 to 52 cover failures while choosing a new name: a name already taken,
                  // a failed check for that, and a failed registration. Only case 53 reports
                  // success.
                  URESerfText = "Serf Name Not Unique"; //uses this if not over-ridden
                  break;
                case 48:
                  URESerfText = "<center>The Serf name you typed is already in use.</center><center>Serf names must be unique, so you need to choose a different name.</center><center>Please scroll down and try again.</center>"; //uses this if not over-ridden
                  break;
                case 49:
                  URESerfText = "Serf Name Problem"; //uses this if not over-ridden
                  break;
                case 50:
                  URESerfText = "<center>A problem occurred trying to find out if the name you chose</center><center>is already in use.  This is not your fault.</center><center>Please tell your instructor or Serf system staff that this happened.</center><center>Click your browser's Back button to try again.</center>"; //uses this if not over-ridden
                  break;
                case 51:
                  URESerfText = "Problem Registering New Name"; //uses this if not over-ridden
                  break;
                case 52:
                  URESerfText = "<center>A problem occurred trying to register your newly chosen</center><center>Serf name and password.  This problem is not your fault.</center><center>Please tell your instructor or Serf system staff about this.</center>"; //uses this if not over-ridden
                  break;
                case 53:
                  URESerfText = "<center>Congratulations!  Your new Serf name and password have been accepted.</center><center>From now on, you may use them to log on to Serf whenever you like.</center>"; //uses this if not over-ridden
                  break;
                case 54:
                  // Cases 54 to 57 are four separate option page titles; the method returns the
                  // same title text whatever the current user's role is, since it sees only the
                  // code.
                  URESerfText = "Serf System Options"; //uses this if not over-ridden
                  break;
                case 55:
                  URESerfText = "Serf Administrator Options"; //uses this if not over-ridden
                  break;
                case 56:
                  URESerfText = "Serf Instructor Options"; //uses this if not over-ridden
                  break;
                case 57:
                  URESerfText = "Serf Assistant Options"; //uses this if not over-ridden
                  break;
                case 58:
                  URESerfText = "Serf Security Check"; //uses this if not over-ridden
                  break;
                case 59:
                  // The security message names three possible causes in one string; the method
                  // only returns the wording and does not test which cause applied.
                  URESerfText = "<center>Serf has detected a possible security violation, due either to a long time lapse,</center><center>another user trying to access Serf from the same Internet IP address you are using,</center><center>or an invalid certificate.  You need to log on to Serf again to get validated.</center><center>If you get this message repeatedly, make sure your browser's Cookies are turned on.</center>"; //uses this if not over-ridden
                  break;
                case 60:
                  URESerfText = "CD-ROM Setup"; //uses this if not over-ridden
                  break;
                case 61:
                  // The CD-ROM setup text spans cases 60 to 73: instructions, the two field labels
                  // at 62 and 64, the Setup button at 66, four failure bodies under the heading at
                  // 67, and the success pair at 72 and 73.
                  URESerfText = "<center>For courses that use a CD-ROM to provide multimedia resources linked to</center><center>the syllabus, Serf needs to know some information about your CD-ROM.</center><center><br>If you are using Windows, Serf needs to know the letter of your CD-ROM drive.</center><center>On most computers, the CD-ROM drive is usually letter D or letter E.</center><center>Type the letter of your CD-ROM drive into the blank provided.</center>"; //uses this if not over-ridden
                  break;
                case 62:
                  URESerfText = "Windows Drive"; //uses this if not over-ridden
                  break;
                case 63:
                  URESerfText = "<center>If you have a Macintosh, Serf needs to know the name of your compact disc.</center><center>When you insert the disc into your CD-ROM drive, an icon will appear with the</center><center>name of the disc under it.  Type the disc's name into the blank provided.</center>"; //uses this if not over-ridden
                  break;
                case 64:
                  URESerfText = "Macintosh CD-ROM Name"; //uses this if not over-ridden
                  break;
                case 65:
                  URESerfText = "<center>Then click the Setup button.</center>"; //uses this if not over-ridden
                  break;
                case 66:
                  URESerfText = "Setup"; //uses this if not over-ridden
                  break;
                case 67:
                  URESerfText = "CD-ROM Setup Not Changed"; //uses this if not over-ridden
                  break;
                case 68:
                  URESerfText = "<center>The CD-ROM setup was not changed because the CD-ROM page was invalid.</center>"; //uses this if not over-ridden
                  break;
                case 69:
                  URESerfText = "<center>The CD-ROM setup was not changed because the CD-ROM form was blank.</center><br><center>Click your browser's Back button to try again.</center>"; //uses this if not over-ridden
                  break;
                case 70:
                  // Of the failure bodies, 69 and 70 end with a Back-button line while 68 and 71
                  // do not, so a page that shows 68 or 71 gets no return instruction from this
                  // text.
                  URESerfText = "<center>The CD-ROM was not changed because both a drive letter and a</center><center>CD-ROM name were entered.  If you're using windows, choose a CD-ROM drive</center><center>letter and leave the CD-ROM name field blank.  If you're using a Macintosh,</center><center>make the CD-ROM drive setting blank, and fill in the CD-ROM name.</center><br><center>Click your browser's Back button to try again.</center>"; //uses this if not over-ridden
                  break;
                case 71:
                  URESerfText = "<center>A problem occurred making room for the drive letter.</center><center>Please report this problem to your instructor.</center>"; //uses this if not over-ridden
                  break;
                case 72:
                  URESerfText = "CD-ROM Setup Changed"; //uses this if not over-ridden
                  break;
                case 73:
                  URESerfText = "<center>Your CD-ROM setup has been changed.</center>"; //uses this if not over-ridden
                  break;
                case 74:
                  URESerfText = "Request Not Found"; //uses this if not over-ridden
                  break;
                case 75:
                  // Cases 75 and 76 each open and close their own center tags, so a request value
                  // placed between them appears on its own line between the two sentences.
                  URESerfText = "<center>The request you entered, which is</center>"; //uses this if not over-ridden
                  break;
                case 76:
                  URESerfText = "<center>is not supported on this server.</center><center>Please check your spelling and try again.</center>"; //uses this if not over-ridden
                  break;
                case 77:
                  // Cases 77, 78 and 79 read as one sentence, with 78 as the middle piece: 77 ends
                  // with a space and 79 begins with one, so 78 itself has none and can be wrapped
                  // in a link without stray spaces inside it.
                  URESerfText = "If you think you are entering the proper command, send e-mail to the "; //uses this if not over-ridden
                  break;
                case 78:
                  URESerfText = "Serf system administrator"; //uses this if not over-ridden
                  break;
                case 79:
                  URESerfText = " describing the problem you are having."; //uses this if not over-ridden
                  break;
                case 80:
                  URESerfText = "Serf Ticket Request Form"; //uses this if not over-ridden
                  break;
                case 81:
                  URESerfText = "<center>You have requested a Serf ticket to get a student logon in the</center>"; //uses this if not over-ridden
                  break;
                case 82:
                  URESerfText = "<center>There is a problem, however, because there is no roster</center><center>by that name on this server.  Please inform your</center>"; //uses this if not over-ridden
                  break;
                // Label 83 is the first skip number and has no case, so a caller's code 83 lands
                // here at 84, and every code from 83 to 500 reaches the label one above it; the
                // ticket question at 85, for instance, answers code 84.
                case 84:
                  URESerfText = " about this problem."; //uses this if not over-ridden
                  break;
                case 85:
                  // Cases 85 to 98 alternate a centered question with short field labels ending in
                  // a colon, such as First Name: and Last Name:, which differ from the colon-free
                  // labels at 17 and 18.
                  URESerfText = "<center>To get your ticket, please answer the following questions. What is your name?</center>"; //uses this if not over-ridden
                  break;
                case 86:
                  URESerfText = "First Name:"; //uses this if not over-ridden
                  break;
                case 87:
                  URESerfText = "Last Name:"; //uses this if not over-ridden
                  break;
                case 88:
                  URESerfText = "<center>What is your e-mail address?</center>"; //uses this if not over-ridden
                  break;
                case 89:
                  URESerfText = "E-mail:"; //uses this if not over-ridden
                  break;
                case 90:
                  URESerfText = "<center>What is the name of your institution, school, or place of work?</center>"; //uses this if not over-ridden
                  break;
                case 91:
                  URESerfText = "Place:"; //uses this if not over-ridden
                  break;
                case 92:
                  URESerfText = "<center>What is your position there?</center>"; //uses this if not over-ridden
                  break;
                case 93:
                  URESerfText = "Position:"; //uses this if not over-ridden
                  break;
                case 94:
                  URESerfText = "<center>What is your mailing address?</center>"; //uses this if not over-ridden
                  break;
                case 95:
                  URESerfText = "Street Address:"; //uses this if not over-ridden
                  break;
                case 96:
                  URESerfText = "City:"; //uses this if not over-ridden
                  break;
                case 97:
                  URESerfText = "State:"; //uses this if not over-ridden
                  break;
                case 98:
                  URESerfText = "Zip Code:"; //uses this if not over-ridden
                  break;
                case 99:
                  URESerfText = "<center>Click the Submit button to get your ticket to use Serf.</center>"; //uses this if not over-ridden
                  break;
                case 100:
                  // The word Submit is returned for labels 21, 100, 187, 201, 205, 340, 352, 384
                  // and 453. They are independent entries, so changing the button text in one
                  // place does not change the others.
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 101:
                  URESerfText = "Missing Information"; //uses this if not over-ridden
                  break;
                case 102:
                  URESerfText = "<center>You left a field blank on the ticket request form.</center><center>You must fill in all of the blanks before you</center><center>can be given a ticket to use Serf.</center><center>Please click your browser's Back button and complete the form.</center>"; //uses this if not over-ridden
                  break;
                case 103:
                  URESerfText = "Invalid E-mail Address"; //uses this if not over-ridden
                  break;
                case 104:
                  URESerfText = "<center>The e-mail address you entered into the e-mail field is not valid.</center><center>Please click your browser's Back button and correct the e-mail address.</center>"; //uses this if not over-ridden
                  break;
                case 105:
                  URESerfText = "Duplicate E-mail Address"; //uses this if not over-ridden
                  break;
                case 106:
                  // Cases 105 and 106 report an address already used for a demonstration logon;
                  // 107, 108 and 109 follow as a three-part sentence whose middle part, 108, has
                  // no spaces of its own so it can stand alone as link text.
                  URESerfText = "<center>Someone has already received a demonstration logon</center><center>using the e-mail address you entered on the demo request form.<br></center><center>If that person isn't you, or if you've forgotten your logon name</center><center>or password, contact your Serf system administrator for help.</center>"; //uses this if not over-ridden
                  break;
                case 107:
                  URESerfText = "You may "; //uses this if not over-ridden
                  break;
                case 108:
                  URESerfText = "send e-mail to the Serf systadmin"; //uses this if not over-ridden
                  break;
                case 109:
                  URESerfText = " to expedite this."; //uses this if not over-ridden
                  break;
                case 110:
                  URESerfText = "Maximum Number of Demos Exceeded"; //uses this if not over-ridden
                  break;
                case 111:
                  // The maximum-demo message gives no figure; any limit is applied outside this
                  // method, which only returns the wording.
                  URESerfText = "<center>Unfortunately, the maximum number of demo logons permitted on this server has</center><center>been exceeded.  Please try again in a couple of days.  If this creates a serious</center><center>problem for you, however, you can contact your Serf system administrator for help.</center>"; //uses this if not over-ridden
                  break;
                case 112:
                  URESerfText = "Could Not Create Ticket"; //uses this if not over-ridden
                  break;
                case 113:
                  URESerfText = "<center>An error occured trying to create your demo ticket.</center><center>Please tell your Serf system administrator about this.</center>"; //uses this if not over-ridden
                  break;
                case 114:
                  URESerfText = "Search the Syllabus"; //uses this if not over-ridden
                  break;
                case 115:
                  // Cases 114 to 137 belong to the search form. This instruction uses br for its
                  // line break, so it depends on being written into HTML as well.
                  URESerfText = "To search the syllabus, choose the category you want to search,<br>and enter the keyword or phrase you seek."; //uses this if not over-ridden
                  break;
                case 116:
                  URESerfText = "Search"; //uses this if not over-ridden
                  break;
                case 117:
                  // Cases 117 to 130 are the search category names, answering codes 116 to 129
                  // because of the one-label shift after 82. Their order here is only the order of
                  // the codes; nothing in the method lists them together.
                  URESerfText = "Everything"; //uses this if not over-ridden
                  break;
                case 118:
                  URESerfText = "Class titles"; //uses this if not over-ridden
                  break;
                case 119:
                  URESerfText = "Class events"; //uses this if not over-ridden
                  break;
                case 120:
                  URESerfText = "Logistic titles"; //uses this if not over-ridden
                  break;
                case 121:
                  URESerfText = "Logistic events"; //uses this if not over-ridden
                  break;
                case 122:
                  URESerfText = "Preamble"; //uses this if not over-ridden
                  break;
                case 123:
                  URESerfText = "Multimedia Graphics"; //uses this if not over-ridden
                  break;
                case 124:
                  URESerfText = "Multimedia Movies"; //uses this if not over-ridden
                  break;
                case 125:
                  URESerfText = "Multimedia Sounds"; //uses this if not over-ridden
                  break;
                case 126:
                  URESerfText = "Observational Assignments"; //uses this if not over-ridden
                  break;
                case 127:
                  URESerfText = "Submit File Assignments"; //uses this if not over-ridden
                  break;
                case 128:
                  URESerfText = "Web Portfolio Assignments"; //uses this if not over-ridden
                  break;
                case 129:
                  URESerfText = "Web Query Assignments"; //uses this if not over-ridden
                  break;
                case 130:
                  URESerfText = "Web sites"; //uses this if not over-ridden
                  break;
                case 131:
                  // Case 131 begins in lower case with no leading capital, so it reads as the
                  // continuation of a sentence that starts before it.
                  URESerfText = "for the keyword or phrase"; //uses this if not over-ridden
                  break;
                case 132:
                  URESerfText = "You may enter other keywords to limit the search further."; //uses this if not over-ridden
                  break;
                case 133:
                  // The single words And and Not at 133 and 135 are labels for extra search
                  // fields, each paired with the explanatory sentence just before it at 132 and
                  // 134.
                  URESerfText = "And"; //uses this if not over-ridden
                  break;
                case 134:
                  URESerfText = "Use the Not fields if you want to exclude items from the search."; //uses this if not over-ridden
                  break;
                case 135:
                  URESerfText = "Not"; //uses this if not over-ridden
                  break;
                case 136:
                  URESerfText = "Click the Search button when you are ready to start the search."; //uses this if not over-ridden
                  break;
                case 137:
                  URESerfText = "Search"; //uses this if not over-ridden
                  break;
                case 138:
                  URESerfText = "There are no events on this syllabus."; //uses this if not over-ridden
                  break;
                case 139:
                  // Cases 139 to 146 come in pairs: a sentence ending with whose title is and a
                  // space, then a lone period. Joined with a title of Unit One, 141 and 142 give
                  // This is a strand, whose title is Unit One.
                  URESerfText = "This is an examination, whose title is "; //uses this if not over-ridden
                  break;
                case 140:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 141:
                  URESerfText = "This is a strand, whose title is "; //uses this if not over-ridden
                  break;
                case 142:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 143:
                  URESerfText = "This is a survey, whose title is "; //uses this if not over-ridden
                  break;
                case 144:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 145:
                  URESerfText = "This is a self-assessment, whose title is "; //uses this if not over-ridden
                  break;
                case 146:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 147:
                  URESerfText = "Tracking"; //uses this if not over-ridden
                  break;
                case 148:
                  // Cases 148 and 149 are alternatives for the same tracked item, one for an item
                  // already marked done and one for an item not yet marked; the method returns
                  // whichever code is asked for.
                  URESerfText = "Your progress on this item is being tracked.  You've already marked it completed.  If you want to reverse that, click the tracking icon."; //uses this if not over-ridden
                  break;
                case 149:
                  URESerfText = "Your progress on this item is being tracked.  Please click the tracking icon to mark this item done when you've completed it."; //uses this if not over-ridden
                  break;
                case 150:
                  URESerfText = "The search did not find anything<br>matching your key words."; //uses this if not over-ridden
                  break;
                case 151:
                  URESerfText = "This course has no preamble because the<br>instructor did not enter a preamble yet."; //uses this if not over-ridden
                  break;
                case 152:
                  URESerfText = "This assignment has a gallery; you can "; //uses this if not over-ridden
                  break;
                case 153:
                  URESerfText = "go to the gallery"; //uses this if not over-ridden
                  break;
                case 154:
                  URESerfText = " to see what your fellow classmates have submitted."; //uses this if not over-ridden
                  break;
                case 155:
                  URESerfText = "Since there is no date on the calendar for this class, however, the due date cannot be determined.  Please tell your instructor about this problem."; //uses this if not over-ridden
                  break;
                case 156:
                  // Cases 156 to 159 build a deadline sentence and answer codes 155 to 158. With a
                  // count of 3 the pieces join as The deadline on this item is 3 days from the
                  // date it was assigned, using 158; with a count of 1, 157 gives day instead.
                  URESerfText = "The deadline on this item is "; //uses this if not over-ridden
                  break;
                case 157:
                  URESerfText = " day"; //uses this if not over-ridden
                  break;
                case 158:
                  URESerfText = " days"; //uses this if not over-ridden
                  break;
                case 159:
                  URESerfText = " from the date it was assigned."; //uses this if not over-ridden
                  break;
                case 160:
                  URESerfText = "The due date is therefore "; //uses this if not over-ridden
                  break;
                case 161:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 162:
                  // Points follow the same shape: 162, a number, then 163 for one point or 164 for
                  // any other count, then 165. For 10 points the sentence reads This counts 10
                  // points toward your grade in the course.
                  URESerfText = "This counts "; //uses this if not over-ridden
                  break;
                case 163:
                  URESerfText = " point"; //uses this if not over-ridden
                  break;
                case 164:
                  URESerfText = " points"; //uses this if not over-ridden
                  break;
                case 165:
                  URESerfText = " toward your grade in the course."; //uses this if not over-ridden
                  break;
                case 166:
                  // Lateness uses the same shape a third time with 166, a count, 167 or 168, and
                  // 169, giving for instance You submitted this assignment 2 days late.
                  URESerfText = "You submitted this assignment "; //uses this if not over-ridden
                  break;
                case 167:
                  URESerfText = " day"; //uses this if not over-ridden
                  break;
                case 168:
                  URESerfText = " days"; //uses this if not over-ridden
                  break;
                case 169:
                  URESerfText = " late."; //uses this if not over-ridden
                  break;
                case 170:
                  URESerfText = "You left the following comment about your answer: "; //uses this if not over-ridden
                  break;
                case 171:
                  URESerfText = "Your grade is "; //uses this if not over-ridden
                  break;
                case 172:
                  URESerfText = " on this assignment."; //uses this if not over-ridden
                  break;
                case 173:
                  // The practice-question notice is a whole sentence with no joining spaces, so it
                  // can be shown on its own.
                  URESerfText = "This is a practice question, which doesn't count toward your final grade.  You can keep answering this question as many times as you want."; //uses this if not over-ridden
                  break;
                case 174:
                  // Cases 174 to 178 are single-word event kinds for the calendar and syllabus;
                  // they have no trailing space and no punctuation.
                  URESerfText = "Holiday"; //uses this if not over-ridden
                  break;
                case 175:
                  URESerfText = "Reminder"; //uses this if not over-ridden
                  break;
                case 176:
                  URESerfText = "Vacation"; //uses this if not over-ridden
                  break;
                case 177:
                  URESerfText = "Announcement"; //uses this if not over-ridden
                  break;
                case 178:
                  URESerfText = "Class"; //uses this if not over-ridden
                  break;
                case 179:
                  // Cases 179 to 185 name item kinds in sentence case; the same kinds appear again
                  // in title case at 474 to 480 and in short form at 395 to 402, each as separate
                  // entries.
                  URESerfText = "True/false question"; //uses this if not over-ridden
                  break;
                case 180:
                  URESerfText = "Multiple choice question"; //uses this if not over-ridden
                  break;
                case 181:
                  URESerfText = "Fill-in-the-blank question"; //uses this if not over-ridden
                  break;
                case 182:
                  URESerfText = "Short answer question"; //uses this if not over-ridden
                  break;
                case 183:
                  URESerfText = "Slider question"; //uses this if not over-ridden
                  break;
                case 184:
                  URESerfText = "Expository frame"; //uses this if not over-ridden
                  break;
                case 185:
                  URESerfText = "Image map item"; //uses this if not over-ridden
                  break;
                case 186:
                  // Cases 186, 187 and 188 form one sentence with the button name in the middle;
                  // 186 ends with a space and 188 starts with one, so 187 carries no spaces.
                  URESerfText = "This is a Web Portfolio assignment.  Click "; //uses this if not over-ridden
                  break;
                case 187:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 188:
                  URESerfText = " when you are ready to submit it."; //uses this if not over-ridden
                  break;
                case 189:
                  URESerfText = "This is a Web Portfolio assignment, to which you answered:"; //uses this if not over-ridden
                  break;
                case 190:
                  URESerfText = "Your instructor has not yet assigned a grade.  You can still "; //uses this if not over-ridden
                  break;
                case 191:
                  URESerfText = "change your answer"; //uses this if not over-ridden
                  break;
                case 192:
                  URESerfText = " if you'd like."; //uses this if not over-ridden
                  break;
                case 193:
                  // A grade sentence joins 193, the grade, and 194; 195 to 197 can follow as a
                  // further sentence, since 195 begins with a space and 196 is the bare link word
                  // between its two neighbours.
                  URESerfText = "Your instructor gave you a grade of "; //uses this if not over-ridden
                  break;
                case 194:
                  URESerfText = " on this assignment."; //uses this if not over-ridden
                  break;
                case 195:
                  URESerfText = " If you want to try for a higher grade, your instructor has given you a chance to "; //uses this if not over-ridden
                  break;
                case 196:
                  URESerfText = "resubmit"; //uses this if not over-ridden
                  break;
                case 197:
                  URESerfText = " this assignment."; //uses this if not over-ridden
                  break;
                case 198:
                  URESerfText = "Your instructor made the following comment about your answer: "; //uses this if not over-ridden
                  break;
                case 199:
                  // Case 199 is a complete sentence with no joining spaces, unlike the Web Query
                  // and Submit File openers at 200 and 204, which end with Click and a space so a
                  // button word can follow.
                  URESerfText = "This is an observational assignment, meaning that the instructor will assign a grade based on an observation of your performance on the task assigned."; //uses this if not over-ridden
                  break;
                case 200:
                  URESerfText = "This is a Web Query assignment.  Click "; //uses this if not over-ridden
                  break;
                case 201:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 202:
                  URESerfText = " when you're ready to answer the question."; //uses this if not over-ridden
                  break;
                case 203:
                  URESerfText = "This is a Web Query assignment, to which you answered:"; //uses this if not over-ridden
                  break;
                case 204:
                  URESerfText = "This is a Submit File assignment.  Click "; //uses this if not over-ridden
                  break;
                case 205:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 206:
                  URESerfText = " when you're ready to answer the question."; //uses this if not over-ridden
                  break;
                case 207:
                  URESerfText = "This is a Submit File assignment, to which you answered:"; //uses this if not over-ridden
                  break;
                case 208:
                  // Cases 208 to 216 describe an examination's state. Case 210 ends with a space
                  // so that one of the follow-on sentences at 211, 212 or 213 can be joined
                  // straight after it.
                  URESerfText = "This is a practice examination, which you can take as many times as you like."; //uses this if not over-ridden
                  break;
                case 209:
                  URESerfText = "This is an examination, which you broke out of on your last attempt."; //uses this if not over-ridden
                  break;
                case 210:
                  URESerfText = "This is an examination, which you haven't started yet. "; //uses this if not over-ridden
                  break;
                case 211:
                  URESerfText = "The deadline for taking this exam has passed, however."; //uses this if not over-ridden
                  break;
                case 212:
                  // Cases 212 and 213 end with a trailing space where a date or a time range is
                  // expected to follow; the method returns only the words around that value.
                  URESerfText = "You cannot take this exam yet, however.  It's scheduled to begin "; //uses this if not over-ridden
                  break;
                case 213:
                  URESerfText = "You cannot take it right now, however, because it's only available from "; //uses this if not over-ridden
                  break;
                case 214:
                  URESerfText = "You can "; //uses this if not over-ridden
                  break;
                case 215:
                  URESerfText = "take this exam"; //uses this if not over-ridden
                  break;
                case 216:
                  URESerfText = " whenever you are ready."; //uses this if not over-ridden
                  break;
                case 217:
                  // Cases 217 to 225 repeat the exam state texts for a strand, with the same
                  // trailing space after 219 and the same link-word fragment in the middle at 224.
                  URESerfText = "This is a tutorial strand that does not count toward your grade. You can work through this tutorial as many times as you like."; //uses this if not over-ridden
                  break;
                case 218:
                  URESerfText = "This is a strand, which you broke out of on your last attempt."; //uses this if not over-ridden
                  break;
                case 219:
                  URESerfText = "This is a strand, which you haven't started yet. "; //uses this if not over-ridden
                  break;
                case 220:
                  URESerfText = "The deadline for completing this strand has passed, however. "; //uses this if not over-ridden
                  break;
                case 221:
                  URESerfText = "You cannot take this strand yet, however.  It's scheduled to begin "; //uses this if not over-ridden
                  break;
                case 222:
                  URESerfText = "You cannot take it right now, however, because it's only available from "; //uses this if not over-ridden
                  break;
                case 223:
                  URESerfText = "You can "; //uses this if not over-ridden
                  break;
                case 224:
                  URESerfText = "begin this strand"; //uses this if not over-ridden
                  break;
                case 225:
                  URESerfText = " whenever you are ready."; //uses this if not over-ridden
                  break;
                case 226:
                  URESerfText = "This is a survey, which you broke out of on your last attempt."; //uses this if not over-ridden
                  break;
                case 227:
                  // Cases 227 to 231 read as one sentence with two link words: 227, then 228 as
                  // the first link, then 229, then 230 as the second link, then 231. Only 227 and
                  // 229 end with spaces.
                  URESerfText = "This is a survey, which you have already completed. You may "; //uses this if not over-ridden
                  break;
                case 228:
                  URESerfText = "review or change the answers"; //uses this if not over-ridden
                  break;
                case 229:
                  URESerfText = " you gave when you took this survey. You are also permitted to "; //uses this if not over-ridden
                  break;
                case 230:
                  URESerfText = "take the survey"; //uses this if not over-ridden
                  break;
                case 231:
                  URESerfText = " again."; //uses this if not over-ridden
                  break;
                case 232:
                  // Unlike 210 and 219, the survey and self-assessment not-started texts at 232
                  // and 238 have no trailing space, so any sentence joined after them needs its
                  // own separator.
                  URESerfText = "This is a survey, which you haven't started yet.";
                  break;
                case 233:
                  URESerfText = "The deadline for completing this survey has passed, however.";
                  break;
                case 234:
                  URESerfText = "You can "; //uses this if not over-ridden
                  break;
                case 235:
                  URESerfText = "begin this survey"; //uses this if not over-ridden
                  break;
                case 236:
                  URESerfText = " whenever you are ready.";
                  break;
                case 237:
                  URESerfText = "This is a self-assessment, which you broke out of on your last attempt.";
                  break;
                case 238:
                  URESerfText = "This is a self-assessment, which you haven't started yet.";
                  break;
                case 239:
                  URESerfText = "The deadline for taking this self-assessment has passed, however.";
                  break;
                case 240:
                  URESerfText = "You can "; //uses this if not over-ridden
                  break;
                case 241:
                  URESerfText = "begin this self-assessment"; //uses this if not over-ridden
                  break;
                case 242:
                  URESerfText = " whenever you are ready.";
                  break;
                case 243:
                  URESerfText = "You haven't answered this "; //uses this if not over-ridden
                  break;
                case 244:
                  URESerfText = " yet.  When you do, your answer will appear in this box."; //uses this if not over-ridden
                  break;
                case 245:
                  URESerfText = "To answer the question, select either True or False, then click the Answer button."; //uses this if not over-ridden
                  break;
                case 246:
                  // Cases 246 and 247 are the pass and fail openers; each ends with a space before
                  // a passing grade. Choosing between them depends on a result this method never
                  // sees.
                  URESerfText = "Congratulations!  You passed this exam, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 247:
                  URESerfText = "You did not pass this exam, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 248:
                  // Attempt counts join 248, a number, and 249 for one or 250 for more, e.g. You
                  // have completed this examination 2 times; the allowed count then uses 251, a
                  // number, and 252.
                  URESerfText = "You have completed this examination "; //uses this if not over-ridden
                  break;
                case 249:
                  URESerfText = " time"; //uses this if not over-ridden
                  break;
                case 250:
                  URESerfText = " times"; //uses this if not over-ridden
                  break;
                case 251:
                  URESerfText = "You are allowed to take this exam "; //uses this if not over-ridden
                  break;
                case 252:
                  URESerfText = " times."; //uses this if not over-ridden
                  break;
                case 253:
                  URESerfText = "You can "; //uses this if not over-ridden
                  break;
                case 254:
                  URESerfText = "retake this exam"; //uses this if not over-ridden
                  break;
                case 255:
                  URESerfText = " whenever you are ready. "; //uses this if not over-ridden
                  break;
                case 256:
                  // Case 256 ends with a trailing space so the review sentence at 257 to 259 can
                  // follow it directly.
                  URESerfText = "You are not allowed to take this exam again. "; //uses this if not over-ridden
                  break;
                case 257:
                  URESerfText = "You may "; //uses this if not over-ridden
                  break;
                case 258:
                  URESerfText = "review the results"; //uses this if not over-ridden
                  break;
                case 259:
                  URESerfText = " you got when you took this exam."; //uses this if not over-ridden
                  break;
                case 260:
                  // Cases 260 to 270 repeat the exam result pieces for a strand; 266 ends with a
                  // space after times, while the exam's 252 does not.
                  URESerfText = "Congratulations!  You passed this strand, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 261:
                  URESerfText = "You did not pass this strand, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 262:
                  URESerfText = "You have completed this strand "; //uses this if not over-ridden
                  break;
                case 263:
                  URESerfText = " time"; //uses this if not over-ridden
                  break;
                case 264:
                  URESerfText = " times"; //uses this if not over-ridden
                  break;
                case 265:
                  URESerfText = "You are allowed to take this strand "; //uses this if not over-ridden
                  break;
                case 266:
                  URESerfText = " times. "; //uses this if not over-ridden
                  break;
                case 267:
                  URESerfText = "You are not allowed to try this strand again. "; //uses this if not over-ridden
                  break;
                case 268:
                  URESerfText = "You may "; //uses this if not over-ridden
                  break;
                case 269:
                  URESerfText = "review the results"; //uses this if not over-ridden
                  break;
                case 270:
                  URESerfText = " you got when you did this strand."; //uses this if not over-ridden
                  break;
                case 271:
                  // Cases 271 to 286 repeat the result pieces for a survey and add the schedule
                  // texts 278 and 279 and the repeat link at 280 to 282.
                  URESerfText = "Congratulations!  You passed this survey, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 272:
                  URESerfText = "You did not pass this survey, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 273:
                  URESerfText = "You have completed this survey "; //uses this if not over-ridden
                  break;
                case 274:
                  URESerfText = " time"; //uses this if not over-ridden
                  break;
                case 275:
                  URESerfText = " times"; //uses this if not over-ridden
                  break;
                case 276:
                  URESerfText = "You are allowed to take this survey "; //uses this if not over-ridden
                  break;
                case 277:
                  URESerfText = " times. "; //uses this if not over-ridden
                  break;
                case 278:
                  URESerfText = "You cannot take this survey yet, however.  It's scheduled to begin "; //uses this if not over-ridden
                  break;
                case 279:
                  URESerfText = "You cannot take it right now, however, because it's only available from "; //uses this if not over-ridden
                  break;
                case 280:
                  URESerfText = "You can "; //uses this if not over-ridden
                  break;
                case 281:
                  URESerfText = "repeat this survey"; //uses this if not over-ridden
                  break;
                case 282:
                  URESerfText = " whenever you are ready. "; //uses this if not over-ridden
                  break;
                case 283:
                  URESerfText = "You are not allowed to try this survey again. "; //uses this if not over-ridden
                  break;
                case 284:
                  URESerfText = "You may "; //uses this if not over-ridden
                  break;
                case 285:
                  URESerfText = "review the answers"; //uses this if not over-ridden
                  break;
                case 286:
                  URESerfText = " you gave when you took this survey."; //uses this if not over-ridden
                  break;
                case 287:
                  // Cases 287 to 299 repeat the result pieces for a self-assessment, ending with
                  // the review link at 297 to 299.
                  URESerfText = "Congratulations!  You passed this self-assessment, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 288:
                  URESerfText = "You did not pass this self-assessment, for which a passing grade is "; //uses this if not over-ridden
                  break;
                case 289:
                  URESerfText = "You have completed this self-assessment "; //uses this if not over-ridden
                  break;
                case 290:
                  URESerfText = " time"; //uses this if not over-ridden
                  break;
                case 291:
                  URESerfText = " times"; //uses this if not over-ridden
                  break;
                case 292:
                  URESerfText = "You are allowed to take this self-assessment "; //uses this if not over-ridden
                  break;
                case 293:
                  URESerfText = " times. "; //uses this if not over-ridden
                  break;
                case 294:
                  URESerfText = "You cannot take this self-assessment yet, however.  It's scheduled to begin "; //uses this if not over-ridden
                  break;
                case 295:
                  URESerfText = "You cannot take it right now, however, because it's only available from "; //uses this if not over-ridden
                  break;
                case 296:
                  URESerfText = "You are not allowed to try this self-assessment again. "; //uses this if not over-ridden
                  break;
                case 297:
                  URESerfText = "You may "; //uses this if not over-ridden
                  break;
                case 298:
                  URESerfText = "review the results"; //uses this if not over-ridden
                  break;
                case 299:
                  URESerfText = " you got when you took this self-assessment."; //uses this if not over-ridden
                  break;
                case 300:
                  // Cases 300 and 301 wrap an item kind and an answer: This is a, then a kind such
                  // as Short answer question, then 301 with its colon and trailing space before
                  // the answer itself.
                  URESerfText = "This is a "; //uses this if not over-ridden
                  break;
                case 301:
                  URESerfText = ", to which you answered: "; //uses this if not over-ridden
                  break;
                case 302:
                  URESerfText = "This is a multiple choice question, to which you answered choice "; //uses this if not over-ridden
                  break;
                case 303:
                  // Cases 303 to 306 name the four module kinds with capitals; the same names
                  // appear again at 400, 401, 403 and 404 as independent entries.
                  URESerfText = "Examination"; //uses this if not over-ridden
                  break;
                case 304:
                  URESerfText = "Strand"; //uses this if not over-ridden
                  break;
                case 305:
                  URESerfText = "Survey"; //uses this if not over-ridden
                  break;
                case 306:
                  URESerfText = "Self-assessment"; //uses this if not over-ridden
                  break;
                case 307:
                  // Cases 307 to 313 are lone periods. Each position has its own code, so one
                  // sentence's closing punctuation can be changed without touching the others.
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 308:
                  URESerfText = " to "; //uses this if not over-ridden
                  break;
                case 309:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 310:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 311:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 312:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 313:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 314:
                  // Cases 314 to 321 close a percentage: appended to a number such as 85 they give
                  // 85%.
                  URESerfText = "%.";
                  break;
                case 315:
                  URESerfText = "%.";
                  break;
                case 316:
                  URESerfText = "%.";
                  break;
                case 317:
                  URESerfText = "%.";
                  break;
                case 318:
                  URESerfText = "%.";
                  break;
                case 319:
                  URESerfText = "%.";
                  break;
                case 320:
                  URESerfText = "%.";
                  break;
                case 321:
                  URESerfText = "%.";
                  break;
                case 322:
                  // Cases 322 to 330 come in three triples of a period with a space, the word to
                  // between spaces, and another period with a space, so two values joined around
                  // 323 read as a range such as 9:00 to 10:00.
                  URESerfText = ". "; //uses this if not over-ridden
                  break;
                case 323:
                  URESerfText = " to "; //uses this if not over-ridden
                  break;
                case 324:
                  URESerfText = ". "; //uses this if not over-ridden
                  break;
                case 325:
                  URESerfText = ". "; //uses this if not over-ridden
                  break;
                case 326:
                  URESerfText = " to "; //uses this if not over-ridden
                  break;
                case 327:
                  URESerfText = ". "; //uses this if not over-ridden
                  break;
                case 328:
                  URESerfText = ". "; //uses this if not over-ridden
                  break;
                case 329:
                  URESerfText = " to "; //uses this if not over-ridden
                  break;
                case 330:
                  URESerfText = ". "; //uses this if not over-ridden
                  break;
                case 331:
                  // Cases 331 to 340 make up the Web Portfolio submission form: heading,
                  // instructions, the URL label, the commentary prompt, three format choices and
                  // the Submit button.
                  URESerfText = "Submit Web Portfolio Assignment"; //uses this if not over-ridden
                  break;
                case 332:
                  URESerfText = "Type the URL (Web address) of the work you have done on this assignment."; //uses this if not over-ridden
                  break;
                case 333:
                  URESerfText = "URL"; //uses this if not over-ridden
                  break;
                case 334:
                  // The @ prefix makes this a verbatim literal: backslashes are taken literally
                  // and a double quote would have to be written twice, so text moved between the
                  // two literal styles needs its escapes adjusted.
                  URESerfText = @"If your instructor has asked you to write something regarding this<br>answer, type or copy-and-paste your commentary into the box below."; //uses this if not over-ridden
                  break;
                case 335:
                  URESerfText = "In what format do you want your commentary to flow onto the screen?"; //uses this if not over-ridden
                  break;
                case 336:
                  // Cases 336, 337 and 338 are the three commentary format choices; each label
                  // states in brackets how carriage returns are treated in that format.
                  URESerfText = "Plain text (preserves carriage returns)"; //uses this if not over-ridden
                  break;
                case 337:
                  URESerfText = "Preformatted (preserves all formatting)"; //uses this if not over-ridden
                  break;
                case 338:
                  URESerfText = "HTML (ignores carriage returns)"; //uses this if not over-ridden
                  break;
                case 339:
                  URESerfText = "Click the Submit button to submit your assignment."; //uses this if not over-ridden
                  break;
                case 340:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 341:
                  URESerfText = "Submit Web Query Assignment"; //uses this if not over-ridden
                  break;
                case 342:
                  URESerfText = "Type your answer into the box below."; //uses this if not over-ridden
                  break;
                case 343:
                  URESerfText = "Submit File Assignment"; //uses this if not over-ridden
                  break;
                case 344:
                  // The file instructions use br tags for their three lines, so the wording only
                  // lays out as three lines inside HTML.
                  URESerfText = "To submit a local file on your computer in response to this assignment,<br>type the file's complete drive/path/filename into the box below,<br>or click the Browse button to get your computer to help you find the file."; //uses this if not over-ridden
                  break;
                case 345:
                  URESerfText = "Click the Submit button when you're ready to submit the assignment."; //uses this if not over-ridden
                  break;
                case 346:
                  URESerfText = "No Web-based Assignments Exist"; //uses this if not over-ridden
                  break;
                case 347:
                  URESerfText = "The syllabus for this course does not have any Web-based assignments on it.<br>Therefore, you cannot submit an assignment in this course at this time."; //uses this if not over-ridden
                  break;
                case 348:
                  URESerfText = "Submit Assignments"; //uses this if not over-ridden
                  break;
                case 349:
                  URESerfText = "The following menu contains a list of the Web assignments in this course."; //uses this if not over-ridden
                  break;
                case 350:
                  URESerfText = "Assignment "; //uses this if not over-ridden
                  break;
                case 351:
                  URESerfText = "Select the assignment you want to submit, then click the Submit button."; //uses this if not over-ridden
                  break;
                case 352:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 353:
                  URESerfText = "Assignment Not Submitted"; //uses this if not over-ridden
                  break;
                case 354:
                  // Cases 353 and 354 report an empty file, and 355 and 356 an empty answer field;
                  // the headings at 353 and 355 are identical separate entries.
                  URESerfText = "The assignment was not submitted because the file was empty.<br>You probably typed an invalid filename when you tried to submit your assignment.<br>Using the browse button can help avoid this problem.<br>Click your browser's Back button to try again."; //uses this if not over-ridden
                  break;
                case 355:
                  URESerfText = "Assignment Not Submitted"; //uses this if not over-ridden
                  break;
                case 356:
                  URESerfText = "The assignment was not submitted because the answer field was empty."; //uses this if not over-ridden
                  break;
                case 357:
                  URESerfText = "File Is Too Large"; //uses this if not over-ridden
                  break;
                case 358:
                  // Case 358, a byte count and 359 join as one sentence, e.g. The maximum size
                  // permitted on this server is 1048576 bytes. These labels answer codes 357 and
                  // 358.
                  URESerfText = "The maximum size permitted on this server is "; //uses this if not over-ridden
                  break;
                case 359:
                  URESerfText = " bytes."; //uses this if not over-ridden
                  break;
                case 360:
                  URESerfText = "You cannot submit this assignment because your file is too large."; //uses this if not over-ridden
                  break;
                case 361:
                  URESerfText = "You need to reduce the size of the file, or talk with your instructor<br>about what to do, since the file is too big right now."; //uses this if not over-ridden
                  break;
                case 362:
                  URESerfText = "Unsupported Feature"; //uses this if not over-ridden
                  break;
                case 363:
                  URESerfText = "The Submit File assignment option has been disabled on this server.<br>If you think it should be supported, contact your Serf system administrator."; //uses this if not over-ridden
                  break;
                case 364:
                  URESerfText = "Assignment Not Submitted"; //uses this if not over-ridden
                  break;
                case 365:
                  URESerfText = "You submitted this assignment previously, and your instructor has already graded it.<br>If you really want to submit something different, ask your instructor<br>to click the gradebook option to give you another try."; //uses this if not over-ridden
                  break;
                case 366:
                  URESerfText = "Assignment Submitted"; //uses this if not over-ridden
                  break;
                case 367:
                  URESerfText = "Serf submitted your assignment.  You may continue working on the class<br>containing this assignment, or you can scroll down for other options."; //uses this if not over-ridden
                  break;
                case 368:
                  // The leading space lets this text be appended directly after a title or number
                  // without a separate space.
                  URESerfText = " (untitled)"; //uses this if not over-ridden
                  break;
                case 369:
                  URESerfText = "The assignment reads as follows:"; //uses this if not over-ridden
                  break;
                case 370:
                  URESerfText = "The question reads as follows:"; //uses this if not over-ridden
                  break;
                case 371:
                  URESerfText = "The assignment reads as follows:"; //uses this if not over-ridden
                  break;
                case 372:
                  URESerfText = "Assignment Not Submitted"; //uses this if not over-ridden
                  break;
                case 373:
                  // Case 373 ends with a colon before an error message, and 374 follows as the
                  // instruction after it; 375 to 377 repeat that shape for the commentary.
                  URESerfText = "The assignment was not submitted because it contains a syntax error.<br>The error message reads as follows:"; //uses this if not over-ridden
                  break;
                case 374:
                  URESerfText = "Please press your browser's Back button and correct this error."; //uses this if not over-ridden
                  break;
                case 375:
                  URESerfText = "Assignment Not Submitted"; //uses this if not over-ridden
                  break;
                case 376:
                  URESerfText = "The assignment was not submitted because the commentary contains a syntax error.<br>The error message reads as follows:"; //uses this if not over-ridden
                  break;
                case 377:
                  URESerfText = "Please press your browser's Back button and correct this error."; //uses this if not over-ridden
                  break;
                case 378:
                  URESerfText = @"Warning: Assignment Not Found on the Web";
                  break;
                case 379:
                  // This body is a verbatim literal with br tags at each line end, including one
                  // after the final sentence, so the last line is followed by a break when
                  // rendered.
                  URESerfText = @"The URL you specified as the Web address of your assignment<br>could not be found on the Web.  Either the server is down or<br>not responding, or there is a typo in the Web address.<br>Please make sure you entered the Web address correctly.<br>If you need to correct it, scroll down and click<br>the option to change your answer to this assignment.<br>";
                  break;
                case 380:
                  URESerfText = "Inspect Assignments";
                  break;
                case 381:
                  // Cases 380 to 409 serve the page that lists assignments, submissions and
                  // grades: a heading, this introduction, column labels, record type names and the
                  // change-answer link.
                  URESerfText = "Printed below is a list of the assignments in this course,<br>along with any submissions you may have made,<br>and any grades you may have received.";
                  break;
                case 382:
                  URESerfText = "Submission";
                  break;
                case 383:
                  // Cases 383, 384 and 385 form one sentence with the button word in the middle;
                  // 383 ends with a space and 385 is only the closing period.
                  URESerfText = "You haven't submitted anything yet.  When you have something ready, click ";
                  break;
                case 384:
                  URESerfText = "Submit"; //uses this if not over-ridden
                  break;
                case 385:
                  URESerfText = ".";
                  break;
                case 386:
                  URESerfText = "Records";
                  break;
                case 387:
                  URESerfText = "Instructor Comment";
                  break;
                case 388:
                  URESerfText = "Answer";
                  break;
                case 389:
                  // The trailing space leaves room for the choice number that follows, giving for
                  // instance Choice number 3.
                  URESerfText = "Choice number ";
                  break;
                case 390:
                  URESerfText = "Assignment";
                  break;
                case 391:
                  // Cases 390 to 404 are the short type names used in records, answering codes 389
                  // to 403. Several repeat wording from other ranges but are kept as separate
                  // entries.
                  URESerfText = "Web Portfolio";
                  break;
                case 392:
                  URESerfText = "Observation";
                  break;
                case 393:
                  URESerfText = "Web Query";
                  break;
                case 394:
                  URESerfText = "Submit File";
                  break;
                case 395:
                  URESerfText = "True/False";
                  break;
                case 396:
                  URESerfText = "Multiple Choice";
                  break;
                case 397:
                  URESerfText = "Fill-In";
                  break;
                case 398:
                  URESerfText = "Short Answer";
                  break;
                case 399:
                  URESerfText = "Slider";
                  break;
                case 400:
                  URESerfText = "Examination";
                  break;
                case 401:
                  URESerfText = "Strand";
                  break;
                case 402:
                  URESerfText = "Image Map";
                  break;
                case 403:
                  URESerfText = "Survey";
                  break;
                case 404:
                  URESerfText = "Self-assessment";
                  break;
                case 405:
                  URESerfText = "Date:";
                  break;
                case 406:
                  URESerfText = "Grade:";
                  break;
                case 407:
                  URESerfText = "You can still ";
                  break;
                case 408:
                  URESerfText = "change your answer";
                  break;
                case 409:
                  URESerfText = " if you'd like.";
                  break;
                case 410:
                  // Cases 410 to 414 cover items not yet answered and exams not yet taken; 413
                  // ends with a space before a date and 414 closes that sentence.
                  URESerfText = "You have not answered this item yet.";
                  break;
                case 411:
                  URESerfText = "You have not taken this exam yet.";
                  break;
                case 412:
                  URESerfText = "The deadline for taking this exam has passed, however.";
                  break;
                case 413:
                  URESerfText = "You cannot take it right now, however, because it's not scheduled to begin until ";
                  break;
                case 414:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 415:
                  // Each score line joins an opener, a number and a closing %. text, e.g. Your
                  // score on this exam was 72%. An instructor-changed score instead uses 424, the
                  // number and 425, whose text begins with the percent sign.
                  URESerfText = "Your score on this exam was ";
                  break;
                case 416:
                  URESerfText = "%.";
                  break;
                case 417:
                  URESerfText = "You did not have a score for this exam.";
                  break;
                case 418:
                  URESerfText = "Your score on this strand was ";
                  break;
                case 419:
                  URESerfText = "%.";
                  break;
                case 420:
                  URESerfText = "Your score on this survey was ";
                  break;
                case 421:
                  URESerfText = "%.";
                  break;
                case 422:
                  URESerfText = "Your score on this self-assessment was ";
                  break;
                case 423:
                  URESerfText = "%.";
                  break;
                case 424:
                  URESerfText = "Your instructor changed your score to ";
                  break;
                case 425:
                  URESerfText = "%, which is the score that counts toward your final grade.";
                  break;
                case 426:
                  URESerfText = "Tracking:";
                  break;
                case 427:
                  URESerfText = "Your progress on this item is being tracked.";
                  break;
                case 428:
                  URESerfText = "Weight:";
                  break;
                case 429:
                  // Cases 429, 430 and 431 are whole practice notices for an exam, a strand and a
                  // module, each complete on its own.
                  URESerfText = "This is a practice exam that does not count toward your grade in the course.";
                  break;
                case 430:
                  URESerfText = "This is a practice strand that does not count toward your grade in the course.";
                  break;
                case 431:
                  URESerfText = "This is a practice module that does not count toward your grade in the course.";
                  break;
                case 432:
                  URESerfText = "Deadline:";
                  break;
                case 433:
                  URESerfText = "Gallery:";
                  break;
                case 434:
                  URESerfText = "Gallery of Classmate Submissions";
                  break;
                case 435:
                  // Case 435 is shown when a gallery has no submissions; 436, 437 and 438 then
                  // form one sentence with the return link as its middle piece.
                  URESerfText = "No students have submitted anything in response to this assignment,<br>so the gallery is empty at this time.";
                  break;
                case 436:
                  URESerfText = "You may ";
                  break;
                case 437:
                  URESerfText = "return to the syllabus";
                  break;
                case 438:
                  URESerfText = " or scroll down for other options.";
                  break;
                case 439:
                  // The text ends with the number sign and no space, so a number joined after it
                  // reads as Anonymous Student #4.
                  URESerfText = "Anonymous Student #";
                  break;
                case 440:
                  URESerfText = "(no grade yet)";
                  break;
                case 441:
                  URESerfText = "Student Commentary";
                  break;
                case 442:
                  URESerfText = "Grade";
                  break;
                case 443:
                  URESerfText = "Instructor Feedback";
                  break;
                case 444:
                  // Cases 444 to 489 are short menu, button and part labels answering codes 443 to
                  // 488. Several repeat earlier words, such as Current Class at 8 and 445, each as
                  // its own entry.
                  URESerfText = "Syllabus";
                  break;
                case 445:
                  URESerfText = "Current Class";
                  break;
                case 446:
                  URESerfText = "Brief Index";
                  break;
                case 447:
                  URESerfText = "Detailed Index";
                  break;
                case 448:
                  URESerfText = "Preamble";
                  break;
                case 449:
                  URESerfText = "Search";
                  break;
                case 450:
                  URESerfText = "View Complete";
                  break;
                case 451:
                  URESerfText = "Assignments";
                  break;
                case 452:
                  URESerfText = "Inspect";
                  break;
                case 453:
                  URESerfText = "Submit";
                  break;
                case 454:
                  URESerfText = "Grades";
                  break;
                case 455:
                  URESerfText = "Calendar";
                  break;
                case 456:
                  URESerfText = "Daily";
                  break;
                case 457:
                  URESerfText = "Weekly";
                  break;
                case 458:
                  URESerfText = "Monthly";
                  break;
                case 459:
                  URESerfText = "Add Event";
                  break;
                case 460:
                  URESerfText = "Delete Event";
                  break;
                case 461:
                  URESerfText = "Change Event";
                  break;
                case 462:
                  URESerfText = "E-Mail";
                  break;
                case 463:
                  URESerfText = "Instructor";
                  break;
                case 464:
                  URESerfText = "Assistant";
                  break;
                case 465:
                  URESerfText = "Classmate";
                  break;
                case 466:
                  URESerfText = "Register";
                  break;
                case 467:
                  URESerfText = "System";
                  break;
                case 468:
                  URESerfText = "Logon";
                  break;
                case 469:
                  URESerfText = "Logout";
                  break;
                case 470:
                  URESerfText = "Password";
                  break;
                case 471:
                  URESerfText = "CD-ROM Setup";
                  break;
                case 472:
                  URESerfText = "Switch Courses";
                  break;
                case 473:
                  URESerfText = "Discussion Forums";
                  break;
                case 474:
                  URESerfText = "True/false Question";
                  break;
                case 475:
                  URESerfText = "Multiple Choice Question";
                  break;
                case 476:
                  URESerfText = "Fill-in Question";
                  break;
                case 477:
                  URESerfText = "Short Answer Question";
                  break;
                case 478:
                  URESerfText = "Slider Question";
                  break;
                case 479:
                  URESerfText = "Expository Frame";
                  break;
                case 480:
                  URESerfText = "Image Map";
                  break;
                case 481:
                  URESerfText = "Control Panel";
                  break;
                case 482:
                  URESerfText = "Menu Bar";
                  break;
                case 483:
                  URESerfText = "Banner";
                  break;
                case 484:
                  URESerfText = "Trailer";
                  break;
                case 485:
                  URESerfText = "Custom Table";
                  break;
                case 486:
                  // Cases 486, 487 and 488 are the True and False choices and the Answer button
                  // for answering an item.
                  URESerfText = "True";
                  break;
                case 487:
                  URESerfText = "False";
                  break;
                case 488:
                  URESerfText = "Answer";
                  break;
                case 489:
                  URESerfText = "Next";
                  break;
                case 490:
                  // Time limits join 490, a number, then 491 or 492 and, if seconds are given, a
                  // number and 493 or 494: You must answer it within 2 minutes. The unit texts
                  // begin with a space.
                  URESerfText = "This item has a time limit.  You must answer it within ";
                  break;
                case 491:
                  URESerfText = " minute";
                  break;
                case 492:
                  URESerfText = " minutes";
                  break;
                case 493:
                  URESerfText = " second";
                  break;
                case 494:
                  URESerfText = " seconds";
                  break;
                case 495:
                  // Cases 495 to 497 and 499 to 501 are two three-part sentences with a link in
                  // the middle, for a second or a first skip; 498 is the case where skipping again
                  // is not offered.
                  URESerfText = "You skipped this item earlier. You are allowed to ";
                  break;
                case 496:
                  URESerfText = "skip it again";
                  break;
                case 497:
                  URESerfText = " if you want.";
                  break;
                case 498:
                  URESerfText = "You skipped this item earlier; you must answer it this time.";
                  break;
                case 499:
                  URESerfText = "You are allowed to ";
                  break;
                case 500:
                  URESerfText = "skip this item";
                  break;
                case 501:
                  URESerfText = " and return to answer it later on.";
                  break;
                // Label 502 is on the skip list and has no case, so code 501 answers here, and
                // codes 501 to 563 all reach the label two above them.
                case 503:
                  // Cases 503, 504 and 505 form one sentence around the breakout link; 505 begins
                  // with a comma because it follows the link text directly.
                  URESerfText = "Since this is a competency-based exam, it's possible that you might get stuck, unable to answer enough questions, which will keep getting asked until you meet the competency. If you're stuck, you can ";
                  break;
                case 504:
                  URESerfText = "break out of this exam";
                  break;
                case 505:
                  URESerfText = ", but since breaking out will be reported in your records, you should keep trying unless you really are stuck.";
                  break;
                case 506:
                  URESerfText = "Feedback";
                  break;
                case 507:
                  URESerfText = "Continue";
                  break;
                case 508:
                  // Cases 508 to 514 are item-level errors; 509 and 511 share one heading, while
                  // 510 and 512 differ only in naming a choice or a blank.
                  URESerfText = @"This item cannot be judged because no right or wrong answer was provided.<br>Please tell your instructor about this problem.";
                  break;
                case 509:
                  URESerfText = "You Didn't Choose An Answer";
                  break;
                case 510:
                  URESerfText = @"You didn't make a choice before pressing the Answer button.<br>Press your Web browser's Back button to try the question again.";
                  break;
                case 511:
                  URESerfText = "You Didn't Choose An Answer";
                  break;
                case 512:
                  URESerfText = @"You didn't fill in the blank before pressing the Answer button.<br>Press your Web browser's Back button to try the question again.";
                  break;
                case 513:
                  URESerfText = "Image Map Areas Null";
                  break;
                case 514:
                  URESerfText = @"The image map answer space is empty.<br>Please report this problem to your instructor.";
                  break;
                case 515:
                  // Case 515 is the correct-answer message and 517 the wrong one; 516 and 520 to
                  // 523 explain, for each module kind, that an earlier graded answer still counts.
                  URESerfText = "You answered this item correctly; congratulations.";
                  break;
                case 516:
                  URESerfText = "Because you already answered this item and received a grade for it,<br>your previous answer is the one that counts toward your grade in the course.";
                  break;
                case 517:
                  URESerfText = "No, that is not correct.";
                  break;
                case 518:
                  URESerfText = "So far, your score on this section of the exam is ";
                  break;
                case 519:
                  URESerfText = "%.";
                  break;
                case 520:
                  URESerfText = "You already answered this item and got a score for it,<br>and your previous answer is the one that will be reported for this strand.";
                  break;
                case 521:
                  URESerfText = "You already answered this item and got a score for it,<br>and your previous answer is the one that will be reported for this survey.";
                  break;
                case 522:
                  URESerfText = "You already answered this item and got a score for it,<br>and your previous answer is the one that will be reported for this self-assessment.";
                  break;
                case 523:
                  URESerfText = "You already answered this item and got a score for it,<br>and your previous answer is the one that will be reported for this exam.";
                  break;
                case 524:
                  URESerfText = "Results Not Recorded";
                  break;
                case 525:
                  URESerfText = @"The comment was not recorded because the comment contains a syntax error.<br>The error message reads as follows:";
                  break;
                case 526:
                  URESerfText = "Please press your browser's Back button and correct this error.";
                  break;
                case 527:
                  URESerfText = "You May Not Take This Exam";
                  break;
                case 528:
                  // Cases 528 and 529 wrap a last date, 531 and 532 a start date, and 534 to 536 a
                  // range, with 535 as the word to between the two dates and 536 as a closing
                  // comma.
                  URESerfText = @"You may not take this exam right now,<br>because the deadline for taking this exam has passed.<br>The last day to take this exam was ";
                  break;
                case 529:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 530:
                  URESerfText = "You May Not Take This Exam";
                  break;
                case 531:
                  URESerfText = @"You may not take this exam right now,<br>because it's not available yet.<br>You will be able to take it beginning on ";
                  break;
                case 532:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 533:
                  URESerfText = "You May Not Take This Exam";
                  break;
                case 534:
                  URESerfText = @"You may not take this exam right now,<br>because it's not available yet.<br>It's only available from ";
                  break;
                case 535:
                  URESerfText = " to ";
                  break;
                case 536:
                  URESerfText = ",";
                  break;
                case 537:
                  URESerfText = "You May Not Take This Exam Again";
                  break;
                case 538:
                  URESerfText = @"You have already taken this exam the maximum number of times<br>that you are allowed to take it.  If you want another chance,<br>please ask your instructor about the possibility of trying again.";
                  break;
                case 539:
                  URESerfText = "Problem with Module";
                  break;
                case 540:
                  URESerfText = @"This module has a problem because it contains no sections.<br>Each module must contain at least one section.<br>Therefore, you cannot begin this module right now.<br>Please tell your instructor about this problem.";
                  break;
                case 541:
                  URESerfText = "Take an Examination";
                  break;
                case 542:
                  URESerfText = "You are about to begin taking the exam entitled";
                  break;
                case 543:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 544:
                  URESerfText = @"This exam will be presented one item at a time,<br>with each item appearing on its own separate Web page.";
                  break;
                case 545:
                  // Cases 545 and 546 wrap a passing percentage, e.g. You must score at least 70%
                  // in order to pass this exam.
                  URESerfText = "You must score at least ";
                  break;
                case 546:
                  URESerfText = "% in order to pass this exam.";
                  break;
                case 547:
                  URESerfText = "This is just a practice exam, which will not count toward your grade.";
                  break;
                case 548:
                  URESerfText = "You will be permitted to review the answers you give to questions on this exam.";
                  break;
                case 549:
                  URESerfText = "You will not be permitted to review the answers you give to questions on this exam.";
                  break;
                case 550:
                  URESerfText = "Click the Begin button to start the exam.";
                  break;
                case 551:
                  // Cases 551, 552 and 553 are three separate Begin labels; 608 and 750 return the
                  // same word as well.
                  URESerfText = "Begin";
                  break;
                case 552:
                  URESerfText = "Begin";
                  break;
                case 553:
                  URESerfText = "Begin";
                  break;
                case 554:
                  URESerfText = "Beginning the Exam";
                  break;
                case 555:
                  URESerfText = "Beginning Section ";
                  break;
                case 556:
                  URESerfText = "This section of the exam is entitled";
                  break;
                case 557:
                  URESerfText = @"This exam is competency-based,<br>which means you'll keep getting asked questions<br>until you meet the competency for this exam.";
                  break;
                case 558:
                  URESerfText = @"This section of the exam is competency-based,<br>which means you'll keep getting asked questions<br>until you meet the competency for this part of the exam.";
                  break;
                case 559:
                  // Cases 559, 560 and 561 join two numbers: with 80 and 10 they give The
                  // competency for this exam requires that you keep working until you can
                  // correctly answer 80% of 10 questions in a row. Cases 562 to 564 do the same
                  // for part of an exam.
                  URESerfText = @"The competency for this exam requires that you keep<br>working until you can correctly answer ";
                  break;
                case 560:
                  URESerfText = "% of ";
                  break;
                case 561:
                  URESerfText = " questions in a row.";
                  break;
                case 562:
                  URESerfText = @"The competency for this part of the exam requires that you keep<br>working until you can correctly answer ";
                  break;
                case 563:
                  URESerfText = "% of ";
                  break;
                case 564:
                  URESerfText = " questions in a row.";
                  break;
                case 565:
                  // Code 563 answers this label, the one-question form; larger counts use the
                  // two-part sentence at 568 and 570 instead.
                  URESerfText = "This exam has one question on it.";
                  break;
                // Labels 566, 567, 569, 572, 573 and 575 are on the skip list, so their empty
                // values are never returned: no code can finish the skip loop on one of these
                // numbers.
                case 566:
                  URESerfText = "";
                  break;
                case 567:
                  URESerfText = "";
                  break;
                // Code 564 answers this label and code 565 answers 570, so a count placed between
                // the two texts reads, for 12, This exam has 12 questions on it.
                case 568:
                  URESerfText = "This exam has ";
                  break;
                case 569:
                  URESerfText = "";
                  break;
                case 570:
                  URESerfText = " questions on it.";
                  break;
                case 571:
                  // The section forms follow the same pattern one step on: code 566 gives this
                  // one-question text, and codes 567 and 568 give 574 and 576 for a count in
                  // between.
                  URESerfText = "This section of the exam has one question on it.";
                  break;
                case 572:
                  URESerfText = "";
                  break;
                case 573:
                  URESerfText = "";
                  break;
                case 574:
                  URESerfText = "This section of the exam has ";
                  break;
                case 575:
                  URESerfText = "";
                  break;
                case 576:
                  URESerfText = " questions on it.";
                  break;
                case 577:
                  // From here to label 660 the label is eight above the code, so this sentence
                  // answers code 569 and 660 answers 652.
                  URESerfText = "The questions will be presented in random order.";
                  break;
                case 578:
                  // Cases 578 to 585 are alternatives for when scores and feedback are shown, at
                  // the level of an item, a section or a whole exam; each is a full sentence.
                  URESerfText = "You will be shown your score after each item you answer.";
                  break;
                case 579:
                  URESerfText = "You will be shown your score at the end of the exam.";
                  break;
                case 580:
                  URESerfText = "You will be shown your score at the end of the section.";
                  break;
                case 581:
                  URESerfText = "Feedback will be provided after each item you answer.";
                  break;
                case 582:
                  URESerfText = "Feedback will be provided at the end of the section.";
                  break;
                case 583:
                  URESerfText = "Feedback will be provided at the end of the exam.";
                  break;
                case 584:
                  URESerfText = "You will not receive any feedback during this section of the exam.";
                  break;
                case 585:
                  URESerfText = "You will not receive any feedback during this exam.";
                  break;
                case 586:
                  URESerfText = "This section of the exam has a time limit.";
                  break;
                case 587:
                  URESerfText = "This exam has a time limit.";
                  break;
                case 588:
                  // Unlike the item time limit texts, cases 588 to 597 carry no leading or
                  // trailing spaces, so whatever joins them with numbers must add the spaces
                  // between each word and number.
                  URESerfText = "You must complete it within";
                  break;
                case 589:
                  URESerfText = "hour";
                  break;
                case 590:
                  URESerfText = "hours";
                  break;
                case 591:
                  URESerfText = ",";
                  break;
                case 592:
                  URESerfText = "minute";
                  break;
                case 593:
                  URESerfText = "minutes";
                  break;
                case 594:
                  URESerfText = ",";
                  break;
                case 595:
                  URESerfText = "second";
                  break;
                case 596:
                  URESerfText = "seconds";
                  break;
                case 597:
                  URESerfText = ".";
                  break;
                case 598:
                  // Cases 598 to 605 state whether skipping and changing answers are allowed, each
                  // for a section and for a whole exam; 602 to 605 order them section first, then
                  // exam.
                  URESerfText = @"You will be permitted to skip questions on this part of the exam<br>and come back to answer them again when the section ends.";
                  break;
                case 599:
                  URESerfText = @"You will be permitted to skip questions on this exam<br>and come back to answer them again at the end of the exam.";
                  break;
                case 600:
                  URESerfText = "You will not be permitted to skip questions on this part of the exam.";
                  break;
                case 601:
                  URESerfText = "You will not be permitted to skip questions on this exam.";
                  break;
                case 602:
                  URESerfText = "You will be permitted to change your answers on this part of the exam.";
                  break;
                case 603:
                  URESerfText = "You will not be permitted to change your answers on this part of the exam.";
                  break;
                case 604:
                  URESerfText = "You will be permitted to change your answers on this exam.";
                  break;
                case 605:
                  URESerfText = "You will not be permitted to change your answers on this exam.";
                  break;
                case 606:
                  // Cases 606 and 607 are the section and exam start instructions, and 608 is
                  // their button label.
                  URESerfText = "Click the Begin button to start this section of the exam.";
                  break;
                case 607:
                  URESerfText = "Click the Begin button to start this exam.";
                  break;
                case 608:
                  URESerfText = "Begin";
                  break;
                case 609:
                  // Cases 609 to 612 are the end titles for the four module kinds, in the order
                  // exam, strand, survey, self-assessment.
                  URESerfText = "End of Examination";
                  break;
                case 610:
                  URESerfText = "End of Strand";
                  break;
                case 611:
                  URESerfText = "End of Survey";
                  break;
                case 612:
                  URESerfText = "End of Self-assessment";
                  break;
                case 613:
                  // Cases 613 to 630 are final result lines: score at 613 to 618, passed at 619 to
                  // 624 and failed at 625 to 630, each opener followed by its own %. closing text.
                  URESerfText = "Your score on this exam is ";
                  break;
                case 614:
                  URESerfText = "%.";
                  break;
                case 615:
                  URESerfText = "Your score on this survey is ";
                  break;
                case 616:
                  URESerfText = "%.";
                  break;
                case 617:
                  URESerfText = "Your score on this tutorial is ";
                  break;
                case 618:
                  URESerfText = "%.";
                  break;
                case 619:
                  URESerfText = "Congratulations!  You passed this exam, for which a passing score is ";
                  break;
                case 620:
                  URESerfText = "%.";
                  break;
                case 621:
                  URESerfText = "Congratulations!  You passed this survey, for which a passing score is ";
                  break;
                case 622:
                  URESerfText = "%.";
                  break;
                case 623:
                  URESerfText = "Congratulations!  You passed this tutorial, for which a passing score is ";
                  break;
                case 624:
                  URESerfText = "%.";
                  break;
                case 625:
                  URESerfText = "You did not pass this exam, for which a passing score is ";
                  break;
                case 626:
                  URESerfText = "%.";
                  break;
                case 627:
                  URESerfText = "You did not pass this survey, for which a passing score is ";
                  break;
                case 628:
                  URESerfText = "%.";
                  break;
                case 629:
                  URESerfText = "You did not pass this tutorial, for which a passing score is ";
                  break;
                case 630:
                  URESerfText = "%.";
                  break;
                case 631:
                  URESerfText = "Click the Continue button when you're ready to continue.";
                  break;
                case 632:
                  // Cases 632 to 643 repeat one three-part sentence for four module kinds, with
                  // the link words leave a comment at 633, 636, 639 and 642 as separate entries.
                  URESerfText = @"Before you return to the syllabus,<br>you may ";
                  break;
                case 633:
                  URESerfText = "leave a comment";
                  break;
                case 634:
                  URESerfText = @" regarding one or more<br>of the questions that were asked on this exam.";
                  break;
                case 635:
                  URESerfText = @"Before you return to the syllabus,<br>you may ";
                  break;
                case 636:
                  URESerfText = "leave a comment";
                  break;
                case 637:
                  URESerfText = @" regarding one or more<br>of the items that were presented in this strand.";
                  break;
                case 638:
                  URESerfText = @"Before you return to the syllabus,<br>you may ";
                  break;
                case 639:
                  URESerfText = "leave a comment";
                  break;
                case 640:
                  URESerfText = @" regarding one or more<br>of the items that were presented in this questionnaire.";
                  break;
                case 641:
                  URESerfText = @"Before you return to the syllabus,<br>you may ";
                  break;
                case 642:
                  URESerfText = "leave a comment";
                  break;
                case 643:
                  URESerfText = @" regarding one or more<br>of the items that were presented in this self-assessment.";
                  break;
                case 644:
                  // Cases 644 to 647 are the review prompts for the four module kinds, in the same
                  // order as the comment prompts above them.
                  URESerfText = "Scroll down if you want to review the feedback to the answers<br>you gave to the questions that were asked in this exam.";
                  break;
                case 645:
                  URESerfText = "Scroll down if you want to review the feedback to the answers<br>you gave to the items that were presented in this strand.";
                  break;
                case 646:
                  URESerfText = "Scroll down if you want to review the feedback to the answers<br>you gave to the items that were presented in this questionnaire.";
                  break;
                case 647:
                  URESerfText = "Scroll down if you want to review the feedback to the answers<br>you gave to the items that were presented in this self-assessment.";
                  break;
                case 648:
                  URESerfText = "Continue";
                  break;
                case 649:
                  URESerfText = "Review/Change Answers to Section ";
                  break;
                case 650:
                  // This review message tells the user to press Score, which is the label at 651;
                  // 652 repeats its last sentence as a shorter version.
                  URESerfText = @"You have finished answering the questions on this part of the exam.<br>Before your score gets recorded, you may review the questions<br>and change any answers you wish to modify.<br><br>The questions you were asked are printed below, along with the answers you gave.<br>To change the answer to a question, simply answer it again.<br><br>When you're ready to have this section of the exam scored<br>and recorded, click the Score button.";
                  break;
                case 651:
                  URESerfText = "Score";
                  break;
                case 652:
                  URESerfText = @"When you're ready to have this section of the exam scored<br>and recorded, click the Score button.";
                  break;
                case 653:
                  URESerfText = "Module Completed";
                  break;
                case 654:
                  URESerfText = "Module Results Not Recorded";
                  break;
                case 655:
                  // Cases 655 and 656 are the two ways module results can fail to be recorded, one
                  // with no records and one with no weights, under the heading at 654.
                  URESerfText = @"The module results were not recorded because no records were found.<br>This can happen if an instructor edits a module in progress.<br>If this keeps happening when you try to complete the module,<br>please report this problem to your instructor.";
                  break;
                case 656:
                  URESerfText = @"The module results were not recorded because no weights were found.<br>This can happen if an instructor edits a module in progress.<br>If this keeps happening when you try to complete the module,<br>please report this problem to your instructor.";
                  break;
                case 657:
                  // Case 657 is for a timeout with unanswered items and 658 for a timeout after
                  // every item was answered.
                  URESerfText = @"You ran out of time while taking this section of the exam.<br>Unanswered items were scored as if you got them wrong.";
                  break;
                case 658:
                  URESerfText = @"Time has run out on this section of the exam.<br>You were able to answer all of the questions in time, however.";
                  break;
                case 659:
                  // Cases 659 and 660 wrap a single-question competency score, answering codes 651
                  // and 652.
                  URESerfText = @"Your score on the last question of this<br>competency-based section of the exam is ";
                  break;
                case 660:
                  URESerfText = "%.";
                  break;
                // Label 661 is on the skip list, so this period is never returned; the next code
                // after 652 goes straight to 662.
                case 661:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 662:
                  // Code 653 answers this label, and the pieces at 662, 663 and 664 wrap two
                  // numbers: Your score on the last 5 questions of this competency-based section
                  // of the exam is 80%.
                  URESerfText = "Your score on the last ";
                  break;
                case 663:
                  URESerfText = @" questions of this<br>competency-based section of the exam is ";
                  break;
                case 664:
                  URESerfText = "%.";
                  break;
                case 665:
                  URESerfText = "Your score on this section of the exam is ";
                  break;
                case 666:
                  URESerfText = "%.";
                  break;
                case 667:
                  // Cases 667 and 668 wrap a section number with a closing period; 669 to 671 and
                  // 672 to 674 are the fail and pass link sentences, with click here as the middle
                  // piece of each.
                  URESerfText = "This is the end of section ";
                  break;
                case 668:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 669:
                  URESerfText = "This exam has a recommended link for users to click if they do not pass this part of the exam.<br>Since you did not pass, you can ";
                  break;
                case 670:
                  URESerfText = "click here";
                  break;
                case 671:
                  URESerfText = " to trigger the link.<br>When you're done following the link, use your browser's Back button to return to this screen.";
                  break;
                case 672:
                  URESerfText = "This exam has a recommended link for users to click if they pass this part of the exam.<br>Since you passed, you can ";
                  break;
                case 673:
                  URESerfText = "click here";
                  break;
                case 674:
                  URESerfText = " to trigger the link.<br>When you're done following the link, use your browser's Back button to return to this screen.";
                  break;
                case 675:
                  URESerfText = @"Scroll down if you want to review the feedback to the answers<br>you gave to the questions in this section of the exam.";
                  break;
                case 676:
                  // Case 676 leads to the Continue button at 677, and 678 leads to the Finish
                  // button at 679.
                  URESerfText = @"Click the Continue button when you're ready<br>to proceed to the next part of the exam.";
                  break;
                case 677:
                  URESerfText = "Continue";
                  break;
                case 678:
                  URESerfText = @"There are no more questions on this exam.<br>Click the Finish button when you're ready to move on.";
                  break;
                case 679:
                  URESerfText = "Finish";
                  break;
                case 680:
                  // Cases 680 to 699 come in groups of four for exam, survey, self-assessment and
                  // strand, in that order in each group; 700 is the shared Resume button label.
                  URESerfText = "Need to Resume Exam";
                  break;
                case 681:
                  URESerfText = "Need to Resume Survey";
                  break;
                case 682:
                  URESerfText = "Need to Resume Self-assessment";
                  break;
                case 683:
                  URESerfText = "Need to Resume Strand";
                  break;
                case 684:
                  URESerfText = "You are not allowed to move back to previous screens while taking an exam.";
                  break;
                case 685:
                  URESerfText = "You are not allowed to move back to previous screens in a survey.";
                  break;
                case 686:
                  URESerfText = "You are not allowed to move back to previous screens in a self-assessment.";
                  break;
                case 687:
                  URESerfText = "You are not allowed to move back to previous screens in a strand.";
                  break;
                case 688:
                  URESerfText = "Resuming an Examination in Progress";
                  break;
                case 689:
                  URESerfText = "Resuming a Survey in Progress";
                  break;
                case 690:
                  URESerfText = "Resuming a Self-assessment in Progress";
                  break;
                case 691:
                  URESerfText = "Resuming a Strand in Progress";
                  break;
                case 692:
                  URESerfText = "An examination is in progress, and you need to resume taking it.";
                  break;
                case 693:
                  URESerfText = "A survey is in progress, and you may resume it.";
                  break;
                case 694:
                  URESerfText = "A self-assessment is in progress, and you may resume it.";
                  break;
                case 695:
                  URESerfText = "A strand is in progress, and you may resume it.";
                  break;
                case 696:
                  URESerfText = "Please click the Resume button to continue taking the exam.";
                  break;
                case 697:
                  URESerfText = "Please click the Resume button to continue the survey.";
                  break;
                case 698:
                  URESerfText = "Please click the Resume button to continue the self-assessment.";
                  break;
                case 699:
                  URESerfText = "Please click the Resume button to continue the strand.";
                  break;
                case 700:
                  URESerfText = "Resume";
                  break;
                case 701:
                  // Cases 701 to 703 and 704 to 706 share the same opening and link words,
                  // differing only in the last part, which is either about beginning a new module
                  // or doing something else.
                  URESerfText = "You can also ";
                  break;
                case 702:
                  URESerfText = "cancel this module";
                  break;
                case 703:
                  URESerfText = " and begin the new one.";
                  break;
                case 704:
                  URESerfText = "You can also ";
                  break;
                case 705:
                  URESerfText = "cancel this module";
                  break;
                case 706:
                  URESerfText = " and do something else.";
                  break;
                case 707:
                  // Cases 707 and 708 are used when there is no exam to break out of, and 709 to
                  // 712 confirm a breakout, with return to the syllabus as the middle link of 710
                  // to 712.
                  URESerfText = "Breakout Not Necessary";
                  break;
                case 708:
                  URESerfText = @"There is no exam in progress right now,<br>so your request to breakout of an exam was ignored.";
                  break;
                case 709:
                  URESerfText = "Break Out of Exam";
                  break;
                case 710:
                  URESerfText = @"You clicked the button to break out of the exam,<br>and Serf has obliged.<br><br>You are no longer taking an exam.<br><br>You may ";
                  break;
                case 711:
                  URESerfText = "return to the syllabus";
                  break;
                case 712:
                  URESerfText = @",<br>or scroll down for other options.";
                  break;
                case 713:
                  URESerfText = @"The module you were taking is over.<br>You may ";
                  break;
                case 714:
                  URESerfText = "return to the current class";
                  break;
                case 715:
                  URESerfText = @"<br>or scroll down for other options.";
                  break;
                case 716:
                  // Cases 716 and 717 report a module in an unrecognised state whose status was
                  // reset; 713 to 715 are the normal end-of-module text.
                  URESerfText = "Module Status Reset";
                  break;
                case 717:
                  URESerfText = @"The module fell into an unrecognized state.<br>Please tell your instructor that something went wrong with this module.<br>Your module status has been reset.<br>Please scroll down to choose a different option.";
                  break;
                case 718:
                  // Labels 718 and 719 are on the skip list, so these empty values are never
                  // returned.
                  URESerfText = "";
                  break;
                case 719:
                  URESerfText = "";
                  break;
                case 720:
                  // Code 709 answers this label, and from here on each label is eleven above its
                  // code, because all eleven skip numbers lie below it.
                  URESerfText = @"Your module status has been reset.<br>You are no longer in a module.";
                  break;
                case 721:
                  // Cases 721 and 722 wrap two numbers without a closing period, e.g. Section 2,
                  // Question 5; 722 begins with a comma so it follows the first number directly.
                  URESerfText = "Section "; //uses this if not over-ridden
                  break;
                case 722:
                  URESerfText = ", Question "; //uses this if not over-ridden
                  break;
                case 723:
                  // Cases 723 to 727 label a past answer and its feedback; 724 and 725 are
                  // alternatives for a numbered choice or an answer value.
                  URESerfText = "You answered:";
                  break;
                case 724:
                  URESerfText = "Choice number "; //uses this if not over-ridden
                  break;
                case 725:
                  URESerfText = "Answer";
                  break;
                case 726:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 727:
                  URESerfText = "Feedback";
                  break;
                case 728:
                  // Cases 728 to 731 make up the comment box: heading, prompt, instruction and the
                  // Comment button.
                  URESerfText = "User Comment";
                  break;
                case 729:
                  URESerfText = @"If you would like to make a comment regarding this item,<br>type your comment into this box:";
                  break;
                case 730:
                  URESerfText = "Click the Comment button to record this comment.";
                  break;
                case 731:
                  URESerfText = "Comment";
                  break;
                case 732:
                  // Cases 732 to 739 are review headings and introductions for the four module
                  // kinds; the survey introduction at 738 alone says a response can be changed.
                  URESerfText = "Review the Items Asked On the Exam";
                  break;
                case 733:
                  URESerfText = "Review the Items Presented In the Strand";
                  break;
                case 734:
                  URESerfText = "Review the Items Presented In the Survey";
                  break;
                case 735:
                  URESerfText = "Review the Items Presented In the Self-assessment";
                  break;
                case 736:
                  URESerfText = @"Printed below are the questions that were asked on this exam,<br>along with any answers you gave and any feedback you received.";
                  break;
                case 737:
                  URESerfText = @"Printed below are the items that were presented in this strand,<br>along with any answers you gave and any feedback you received.";
                  break;
                case 738:
                  URESerfText = @"Printed below are the items that were presented in this survey,<br>along with the responses you gave to each item.<br>If you want to change a response, you can answer the item again.";
                  break;
                case 739:
                  URESerfText = @"Printed below are the items that were presented in this self-assessment,<br>along with any answers you gave and any feedback you received.";
                  break;
                case 740:
                  URESerfText = "You may ";
                  break;
                case 741:
                  URESerfText = "return to the syllabus";
                  break;
                case 742:
                  URESerfText = " at any time.";
                  break;
                case 743:
                  URESerfText = "Return to the syllabus";
                  break;
                case 744:
                  URESerfText = "Make a Comment";
                  break;
                case 745:
                  // Cases 744 to 747 belong to the page for leaving comments after a module,
                  // ending with the Done button at 747.
                  URESerfText = @"Printed below are the items for which user comments<br>are being sollicited.  If you want to leave a comment<br>about one of these items, type your comment into the<br>comment box, and click its Comment button.";
                  break;
                case 746:
                  URESerfText = "Click the Done button when you're done making comments.";
                  break;
                case 747:
                  URESerfText = "Done";
                  break;
                case 748:
                  // Case 748 is a whole message for when no diagnoses are made; 749 is a lone
                  // period and 750 another Begin label.
                  URESerfText = @"No diagnoses got triggered as a result of your taking this assessment.<br>Therefore, no diagnoses are being made at this time.";
                  break;
                case 749:
                  URESerfText = "."; //uses this if not over-ridden
                  break;
                case 750:
                  URESerfText = "Begin";
                  break;
                case 751:
                  // Cases 751 to 755 repeat two titles for external processes as independent
                  // entries; 756 to 759 are their status lines and feedback label.
                  URESerfText = "Externally Scored Process";
                  break;
                case 752:
                  URESerfText = "Ungraded External Process";
                  break;
                case 753:
                  URESerfText = "Externally Scored Process";
                  break;
                case 754:
                  URESerfText = "Externally Scored Process";
                  break;
                case 755:
                  URESerfText = "Ungraded External Process";
                  break;
                case 756:
                  URESerfText = "You have not yet completed this externally scored process.  When you do, your results will appear here.";
                  break;
                case 757:
                  URESerfText = "This is an externally scored process.";
                  break;
                case 758:
                  URESerfText = "This is an externally scored process, which returned the message:";
                  break;
                case 759:
                  URESerfText = "Feedback";
                  break;
                case 760:
                  // Cases 760 and 761 are the license code question and its field label, in the
                  // same question and colon label style as the ticket request form.
                  URESerfText = "<center>If you were told to enter a license code, what is it?</center>";
                  break;
                case 761:
                  URESerfText = "License code:";
                  break;
                case 762:
                  // Case 762 is the link text for a printable report.
                  URESerfText = "Display this report for printing."; //uses this if not over-ridden
                  break;
                case 763:
                  // From 763 the labels come mostly in pairs with the same text, such as Ticket
                  // Office at 763 and 764; each code still returns its own entry.
                  URESerfText = "Ticket Office";
                  break;
				case 764:
				  URESerfText = "Ticket Office";
				  break;
				case 765:
				  URESerfText = "Database Viewer";
				  break;
				case 766:
				  URESerfText = "Database Viewer";
				  break;
				case 767:
				  URESerfText = "Left Sidebar";
				  break;
				case 768:
				  URESerfText = "Right Sidebar";
				  break;
				case 769:
				  URESerfText = "Logon Form";
				  break;
				case 770:
				  URESerfText = "Logon Form";
				  break;
				case 771:
				  URESerfText = "Logout Form";
				  break;
				case 772:
				  URESerfText = "Logout Form";
				  break;
				case 773:
				  URESerfText = "Search Form";
				  break;
				case 774:
				  URESerfText = "Search Form";
				  break;
				case 775:
				  // This is the last label and answers code 764; code 765 becomes 776, which has
				  // no case.
				  URESerfText = "Check this box if you have OSX";
				  break;
			}
		    // Every label that a code can reach holds non-empty text, because all the empty
		    // entries are on the skip list, so an empty result here always means the code had no
		    // entry.
		    return URESerfText;
	    }
    }
}
