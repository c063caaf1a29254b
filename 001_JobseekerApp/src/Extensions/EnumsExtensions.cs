/*
 * Turns the app's enums into display text. Each ToFriendlyString overload maps an enum value to a
 * Localize.GetString resource key, and ToMimeTypeAndroid maps a file type to a fixed MIME string.
 * The fallbacks differ between overloads: some return an empty string for values they don't name,
 * while the Action, DatePostedType and Section overloads fall back to a real key.
 */
using static JobseekerApp.Model.Enums.Auth;
using static JobseekerApp.Model.Enums.Criteria;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Profile;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;

namespace JobseekerApp.Extensions
{
    public static class EnumsExtensions
    {
        /// <summary>
        /// Contract kinds and working hours share one enum here. Any value outside the five named
        /// cases, such as an integer cast to Types, yields an empty string instead of a key lookup.
        /// </summary>
        public static string ToFriendlyString(this Types type)
        {
            switch (type)
            {
                case Types.Permanent:
                    return Localize.GetString("permanent");
                case Types.Temporary:
                    return Localize.GetString("temporary");
                case Types.Contract:
                    return Localize.GetString("contract");
                case Types.IsFullTime:
                    return Localize.GetString("fullTime");
                case Types.IsPartTime:
                    return Localize.GetString("partTime");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only Register is singled out. Every other Action, including values the enum doesn't
        /// name, is labelled with the signIn key.
        /// </summary>
        public static string ToFriendlyString(this Action type)
        {
            switch (type)
            {
                case Action.Register:
                    return Localize.GetString("register");
                default:
                    return Localize.GetString("signIn");
            }
        }

        /// <summary>
        /// Anytime is the fallback: any value other than Today, LastThreeDays or LastWeek is
        /// labelled with the anytime key.
        /// </summary>
        public static string ToFriendlyString(this DatePostedType type)
        {
            switch (type)
            {
                case DatePostedType.Today:
                    return Localize.GetString("today");
                case DatePostedType.LastThreeDays:
                    return Localize.GetString("lastThreeDays");
                case DatePostedType.LastWeek:
                    return Localize.GetString("lastWeek");
                default:
                    return Localize.GetString("anytime");
            }
        }

        /// <summary>
        /// ExperienceResponsibilities is shown under the summary key. Every value other than it and
        /// CoverLetter falls to the personalStatement key.
        /// </summary>
        public static string ToFriendlyString(this Section section)
        {
            switch (section)
            {
                case Section.CoverLetter:
                    return Localize.GetString("coverLetter");
                case Section.ExperienceResponsibilities:
                    return Localize.GetString("summary");
                default:
                    return Localize.GetString("personalStatement");
            }
        }

        /// <summary>
        /// The fully qualified case labels name the same enum as the short ones, since the switch
        /// only compiles if they match. Unselected has its own label, so only values the enum
        /// doesn't name return an empty string.
        /// </summary>
        public static string ToFriendlyString(this QualificationType type)
        {
            switch (type)
            {
                case QualificationType.Unselected:
                    return Localize.GetString("unselected");
                case QualificationType.UniversityDegree:
                    return Localize.GetString("universityDegree");
                case Model.Enums.Profile.QualificationType.MastersDegree:
                    return Localize.GetString("mastersDegree");
                case Model.Enums.Profile.QualificationType.PhD:
                    return Localize.GetString("phD");
                case Model.Enums.Profile.QualificationType.ALevel:
                    return Localize.GetString("aLevel");
                case Model.Enums.Profile.QualificationType.GCSE:
                    return Localize.GetString("gCSE");
                case Model.Enums.Profile.QualificationType.Other:
                    return Localize.GetString("other");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Degree classes, merit bands and letter grades share one enum. The unselected and other
        /// keys are the same ones QualificationType uses, and values the enum doesn't name return
        /// an empty string.
        /// </summary>
        public static string ToFriendlyString(this GradeType type)
        {
            switch (type)
            {
                case GradeType.Unselected:
                    return Localize.GetString("unselected");
                case GradeType.Pass:
                    return Localize.GetString("pass");
                case GradeType.Merit:
                    return Localize.GetString("merit");
                case GradeType.Distinction:
                    return Localize.GetString("distinction");
                case GradeType.First:
                    return Localize.GetString("first");
                case GradeType.SecondClassUpper:
                    return Localize.GetString("secondClassUpper");
                case GradeType.SecondClassLower:
                    return Localize.GetString("secondClassLower");
                case GradeType.Third:
                    return Localize.GetString("third");
                case GradeType.AStar:
                    return Localize.GetString("aStar");
                case GradeType.A:
                    return Localize.GetString("a");
                case GradeType.B:
                    return Localize.GetString("b");
                case GradeType.C:
                    return Localize.GetString("c");
                case GradeType.D:
                    return Localize.GetString("d");
                case GradeType.E:
                    return Localize.GetString("e");
                case GradeType.F:
                    return Localize.GetString("f");
                case GradeType.G:
                    return Localize.GetString("g");
                case GradeType.Other:
                    return Localize.GetString("other");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives the label text for a keyboard return key. Any ReturnKeyType outside Go, Next,
        /// Search, Send and Done yields an empty string.
        /// </summary>
        public static string ToFriendlyString(this ReturnKeyType type)
        {
            switch (type)
            {
                case ReturnKeyType.Go:
                    return Localize.GetString("go");
                case ReturnKeyType.Next:
                    return Localize.GetString("next");
                case ReturnKeyType.Search:
                    return Localize.GetString("search");
                case ReturnKeyType.Send:
                    return Localize.GetString("send");
                case ReturnKeyType.Done:
                    return Localize.GetString("done");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns MIME strings, not localized text. An unmapped type gives an empty string, which
        /// any caller that passes the result on as a content type must handle.
        /// </summary>
        public static string ToMimeTypeAndroid(this MimeTypes types)
        {
            switch (types)
            {
                // Each case pairs a file-extension member with its registered MIME type. For
                // example, docx maps to the Office Open XML word-processing type.
                case MimeTypes.doc:
                    return "application/msword";
                case MimeTypes.docx:
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case MimeTypes.txt:
                    return "text/plain";
                case MimeTypes.pdf:
                    return "application/pdf";
                case MimeTypes.rtf:
                    return "application/rtf";
                default:
                    return string.Empty;
            }
        }
    }
}
