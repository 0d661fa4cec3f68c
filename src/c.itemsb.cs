using System;

namespace Serf
{
    public partial class c
    {
        /// <summary>
        /// CONSTANTS FOR THE CATEGORIES OF TEST ITEMS
        /// The Category column of ItemIndex, which GetTestItemCategory returns and which the
        /// syllabus stores as the event type of an item event. The values are the numbers the
        /// files compare as literals: 13 through 18 and 23 in the item analysis and the syllabus
        /// item menu, 24 through 27 and 30 in Exam.3.cs (the non-presenting panels), 31 and 32 in
        /// Item.return_from_external_item.cs, 33 for the ticket office in the syllabus.
        /// 19, 20, 28 and 29 are the module events (exam, strand, survey, self-assessment).
        /// </summary>

        public static int ITEM_TRUE_FALSE = 13;
        public static int ITEM_MULT_CHOICE = 14;
        public static int ITEM_FILLIN = 15;
        public static int ITEM_SHORT_ANSWER = 16;
        public static int ITEM_SLIDER = 17;
        public static int ITEM_EXPOSITORY = 18;
        public static int ITEM_IMAGE_MAP = 23;
        public static int ITEM_CONTROL_PANEL = 24;
        public static int ITEM_MENU_BAR = 25;
        public static int ITEM_BANNER = 26;
        public static int ITEM_TRAILER = 27;
        public static int ITEM_COLUMN = 30;
        public static int ITEM_SCORED_EXTERNAL = 31;
        public static int ITEM_UNSCORED_EXTERNAL = 32;
        public static int ITEM_TICKET_OFFICE = 33;

        /// <summary>
        /// Item kinds that only the judge (judgeAnswerReturnResultInArrayList) names, in its list
        /// of kinds that are not judged. No menu creates them and no table holds them, so they
        /// take the values after the highest category, 33, and match no stored item.
        /// </summary>
        public static int ITEM_SUBSET = 34;
        public static int ITEM_CODE = 35;
        public static int ITEM_DOCUMENT = 36;
        public static int ITEM_DOCUMENT_WITH_NOTES = 37;
        public static int ITEM_TRANSACTION_INTRODUCTION = 38;
        public static int ITEM_INVESTOR_REGISTRATION_FORM = 39;
        public static int ITEM_SPACER = 40;

        /// <summary>
        /// The item editor's names for the same categories, in the order of its icon list.
        /// Each TYPE_ code is the ITEM_ code of the same kind (TYPE_CUSTOM_TABLE is ITEM_COLUMN);
        /// the four modules have no ITEM_ name.
        /// </summary>
        public static int TYPE_TRUE_OR_FALSE_QUESTION = 13;
        public static int TYPE_MULTIPLE_CHOICE_QUESTION = 14;
        public static int TYPE_FILL_IN_QUESTION = 15;
        public static int TYPE_SHORT_ANSWER_QUESTION = 16;
        public static int TYPE_SLIDER_QUESTION = 17;
        public static int TYPE_EXPOSITORY_FRAME = 18;
        public static int TYPE_EXAMINATION = 19;
        public static int TYPE_STRAND_OF_INSTRUCTION = 20;
        public static int TYPE_IMAGEMAP = 23;
        public static int TYPE_SURVEY = 28;
        public static int TYPE_DIAGNOSTIC = 29;
        public static int TYPE_CUSTOM_TABLE = 30;
        public static int TYPE_EXTERNALLY_SCORED_OBJECT = 31;
        public static int TYPE_UNGRADED_EXTERNAL_PROCESS = 32;
        public static int TYPE_TICKET_OFFICE = 33;

        /// <summary>
        /// CONSTANTS FOR JUDGING ANSWERS
        /// The judge's names for the elements (Items.Parameter) that carry an answer, as it
        /// compares them and records them in ItemResults.ParameterID. Each is the element kind of
        /// the same number: 5 the true/false answer (the item analysis counts ParameterID 5), 6
        /// and 7 the true and false feedbacks that a diagnostic tag points at, 8 and 9 the correct
        /// answer and the distractor of a multiple choice item, 12, 13 and 14 the correct,
        /// incorrect and all-other answers of a fill-in, 18 through 21 the phrases of a short
        /// answer (correct anywhere, correct exactly here, wrong anywhere, wrong exactly here),
        /// 31 and 32 the correct and incorrect areas of an image map, 43 the diagnosis tag and
        /// 50 the grade returned by an external item (action.item.cs shows no default feedback for
        /// 50).
        /// </summary>
        public static int TRUE_FALSE = 5;
        public static int TTD = 6;
        public static int TFD = 7;
        public static int CORRECT_MULTI = 8;
        public static int INCORRECT_MULTI = 9;
        public static int CORRECT_FILLIN = 12;
        public static int INCORRECT_FILLIN = 13;
        public static int CHECK_FILLIN = 14;
        public static int CORRECT_SENTENCE = 18;
        public static int CONTAIN_SENTENCE = 19;
        public static int INCORRECT_SENTENCE = 20;
        public static int BEGIN_INCORRECT_SENTENCE = 21;
        public static int ANSWER_NOTCH = 31;
        public static int DISTRACTOR_NOTCH = 32;
        public static int WEIGHT_TTD = 43;
        public static int RETURN_GRADE = 50;

        /// <summary>
        /// The ParameterID recorded for a survey answer: the answer element of the item kind,
        /// as the slider records its notch, 23, so the item analysis counts survey answers with
        /// the others. Each kind records its correct-answer element, scored 100.
        /// </summary>
        public static int TRUE_FALSE_SURVEY_RESULT = 5;
        public static int MULTIPLE_CHOICE_SURVEY_RESULT = 8;
        public static int FILL_IN_SURVEY_RESULT = 12;
        public static int ALTERNATE_FILL_IN_SURVEY_RESULT = 18;
        public static int IMAGEMAP_SURVEY_RESULT = 31;

        /// <summary>
        /// The score of a correct answer. Scores are percents: ModuleResults holds scores out of
        /// 100 and a survey answer is recorded with 100 points.
        /// </summary>
        public static int PERFECT_MODULE_SCORE = 100;
    }
}
