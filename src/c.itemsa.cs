using System;

namespace Serf
{
    public partial class c
    {
        /// <summary>
        /// CONSTANTS FOR THE ELEMENTS OF TEST ITEMS
        /// The element kind stored in the Parameter column of the Items table. The values are the
        /// numbers that the item pages write and compare as literals: the renderer in Item.2.cs,
        /// getNameOfTestItemParameter in Item.12.cs, the image-map areas (31, 32, 33) and the
        /// notch (23) in Utility.9.cs, the control panel (40) and grade return (50) in
        /// action.item.cs, the colors (38) in Item.9.cs. 18 through 21 (correct/incorrect phrase
        /// anywhere/exactly here) are written as literals only; 25 through 29 are unused.
        /// </summary>

        public static int ELEMENT_TEXT_BLOCK = 1;
        public static int ELEMENT_IMAGE = 2;
        public static int ELEMENT_LEFT_ICON = 3;
        public static int ELEMENT_RIGHT_ICON = 4;
        public static int ELEMENT_ACCEPTABLE_INFORMAL_RESPONSE = 5;
        public static int ELEMENT_FEEDBACK_FOR_TRUE = 6;
        public static int ELEMENT_FEEDBACK_FOR_FALSE = 7;
        public static int ELEMENT_RESPONSE_BUTTON = 8;
        public static int ELEMENT_RESPONSE_BUTTON_MULTIPLE_POINTS = 9;
        public static int ELEMENT_NEXT_BUTTON_ON_CORRECT_RESPONSE = 10;
        public static int ELEMENT_FILL_IN_BLANK = 11;
        public static int ELEMENT_CORRECT_RESPONSE_FILL_IN_BLANK = 12;
        public static int ELEMENT_INCORRECT_RESPONSE_FILL_IN_BLANK = 13;
        public static int ELEMENT_OTHER_INCORRECT_RESPONSE = 14;
        public static int ELEMENT_NEXT_BUTTON_ON_FILLED_IN_BLANK = 15;
        public static int ELEMENT_SHORT_ANSWER_BLANK = 16;
        public static int ELEMENT_NEXT_BUTTON_ON_SUBMITTED_SHORT_ANSWER = 17;
        public static int ELEMENT_SLIDER = 22;
        public static int ELEMENT_SLIDER_NOTCH = 23;
        public static int ELEMENT_NEXT_BUTTON_ON_COMPLETION = 24;
        public static int ELEMENT_CENTERED_IMAGE = 30;
        public static int ELEMENT_SMALL_ACCEPTABLE_INFORMAL_RESPONSE = 31;
        public static int ELEMENT_SMALL_FEEDBACK_FOR_SPECIFIC_RESPONSE = 32;
        public static int ELEMENT_HYPERLINKED_IMAGE = 33;
        public static int ELEMENT_FLOATING_IMAGE = 34;
        public static int ELEMENT_FLOATING_TEXT = 35;
        /// <summary>
        /// The panel codes 36 through 39 have no ELEMENT_ prefix but belong to the same numbering:
        /// new column, table border and spacing, table colors, and begin table.
        /// </summary>
        public static int CHOOSE_SUB_CHILD_TREE = 36;
        public static int BEGIN_TABLE = 37;
        public static int DEFINE_COLORS_WITHIN_TABLES = 38;
        public static int CLOSE_OLD_TABLE_AND_OPEN_NEW_TABLE = 39;
        public static int ELEMENT_CONTROL_PANEL = 40;
        public static int ELEMENT_CLOSE_TABLE = 41;
        public static int ELEMENT_IMAGEMAP = 42;
        public static int TAG_ELEMENT_AS_DIAGNOSTIC_ANSWER = 43;
        public static int ELEMENT_MENU_BAR = 44;
        public static int ELEMENT_BANNER = 45;
        public static int ELEMENT_TRAILER = 46;
        public static int ELEMENT_GLOBAL_VARIABLE = 47;
        public static int ELEMENT_BUTTON = 48;
        public static int ELEMENT_RETURN_ADDRESS_VARIABLE_NAME = 49;
        public static int ELEMENT_GRADE_RETURN_VARIABLE_NAME = 50;
        public static int ELEMENT_FEEDBACK_RETURN_VARIABLE_NAME = 51;
        public static int ELEMENT_USER_NAME = 52;
        public static int ELEMENT_BACKPACK_VARIABLE = 53;
        public static int ELEMENT_FIRST_NAME = 54;
        public static int ELEMENT_LAST_NAME = 55;
        public static int ELEMENT_EMAIL_ADDRESS = 56;

        /// <summary>
        /// CONSTANTS FOR HTML INPUT FIELDS
        /// The iType argument of AppendHtmlField: 1 is text, 2 is password and 3 is hidden.
        /// </summary>

        public static int INPUT_TYPE_TEXT = 1;
        public static int INPUT_TYPE_PASSWORD = 2;
        public static int INPUT_TYPE_HIDDEN = 3;
    }
}
