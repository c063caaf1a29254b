/*
 * Groups the app's enumerations into nested classes by area (jobs, auth, profile, criteria, deep
 * links, UI utilities, my jobs, GA, Test) and adds one generic helper that turns a string into a
 * member of any of them. The nested classes hold nothing but enums, so the same enum name can
 * appear under two of them, as LabelType does under Utils and MyJobs. Most enums count their
 * members implicitly from 0. Where a value is set explicitly, the compiler keeps counting from it,
 * and that is where the gaps and offsets noted below come from.
 */
using System;
using NetEnums = System.Enum;

namespace JobseekerApp.Model
{
	public static class Enums
	{
		/// <summary>
		/// Passes ignoreCase true to Enum.Parse, so
		/// ParseEnum&lt;Enums.Jobs.MyJobsTab&gt;("applied") returns MyJobsTab.Applied. A null or
		/// unknown name makes Enum.Parse throw. A numeric string such as "7" is accepted even when
		/// no member has that value. T has no enum constraint, so a non-enum T also throws at run
		/// time.
		/// </summary>
		public static T ParseEnum<T>(string value)
		{
			return (T)NetEnums.Parse(typeof(T), value, true);
		}

		public class Jobs
		{
			/// <summary>
			/// Counting starts at 1, so Optional=1, Required=2 and None=3. The default value 0
			/// matches no member, so a field that was never set reads as none of these.
			/// </summary>
			public enum CoverLetterPreferenceType
			{
				Optional = 1,
				Required,
				None
			}

			/// <summary>
			/// None is 0 here, so an unset JobSource is None. This differs from
			/// CoverLetterPreferenceType, where None is 3.
			/// </summary>
			public enum JobSource
			{
				None,
				JobStack,
				Shortlist,
				Applied,
				Discardlist
			}

			public enum JobsFeedType
			{
				JobList,
				JobStack
			}
			
			public enum MyJobsTab
			{
				Shortlisted,
				Applied,
				Discarded
			}

			public enum Types
			{
				Permanent,
				Temporary,
				Contract,
				IsFullTime,
				IsPartTime
			}
		}

		public class Auth
		{
			public enum Action
			{
				SignIn,
				Register
			}
		}

		public class Profile
		{
			public enum ApiJobAlertFrequency
			{
				Off,
				TwiceDaily,
				Daily,
				Weekly
			}

			/// <summary>
			/// Unselected through Merit run from 0 to 7. AStar is pinned to 9, giving A=10, B=11,
			/// C=12, D=13 and E=14. F is pinned to 16, giving G=17 and Other=18. No member has the
			/// value 8 or 15.
			/// </summary>
			public enum GradeType
			{
				Unselected,
				First,
				SecondClassUpper,
				SecondClassLower,
				Third,
				Pass,
				Distinction,
				Merit,
				AStar = 9,
				A,
				B,
				C,
				D,
				E,
				F = 16,
				G,
				Other
			}

			/// <summary>
			/// Every value after Unselected (0) is a distinct power of two from 1 to 32, so each
			/// member occupies its own bit.
			/// </summary>
			public enum QualificationType
			{
				Unselected,
				UniversityDegree = 1,
				MastersDegree = 2,
				PhD = 4,
				ALevel = 8,
				GCSE = 16,
				Other = 32
			}

			public enum Section
			{
				PersonalStatement,
				CoverLetter,
				ExperienceResponsibilities
			}
		}

		public class Criteria
		{
			/// <summary>
			/// Each value is minus the hour count of its span: 24, 72 (3×24) and 168 (7×24).
			/// Anytime is 0.
			/// </summary>
			public enum DatePostedType
			{
				Anytime,
				Today = -24,
				LastThreeDays = -72,
				LastWeek = -168
			}

			/// <summary>
			/// Counting starts at 1, so PerAnnum is 5 and 0 names no member.
			/// </summary>
			public enum SalaryType
			{
				PerHour = 1,
				PerDay,
				PerWeek,
				PerMonth,
				PerAnnum
			}
		}

		public class DeepLinks
		{
			/// <summary>
			/// These members are lowercase, and ToString returns them exactly as written. ParseEnum
			/// still matches them in any case, because it ignores case.
			/// </summary>
			public enum EndPoints
			{
				job,
				cvupload,
				profile,
				shortlist,
				jobstack,
				settings
			}

			public enum Schemes
			{
				reedapp,
				file
			}

			public enum Source
			{
				None,
				Email,
				Web,
				ExactTarget,
				File
			}

			public enum UrlSource
			{
				jbalert,
				nwsltr,
				journey_builder
			}
		}

		public class Utils
		{
			public enum ButtonType
			{
				Primary,
				PrimaryBorderOnly,
				NewBorderOnly,
				Secondary,
				Tertiary,
				Disabled,
				Ghost,
				Shortlisted,
				Discarded,
				Applied,
				TertiaryNoBorder,
				NoStyle,
				NoStyleDark,
				NoStyleGrey,
				Offline
			}

			public enum ConnectionStatusView
			{
				Show,
				Hide
			}

			public enum ImageButtonType
			{
				Add,
				Edit,
				WithText,
				WithoutText,
				Tag,
				Delete,
				NoStyle,
				ICurrently,
				RemoveThis
			}

			public enum ImageOrientation
			{
				ImageToLeft,
				ImageOnTop,
				ImageToRight,
				ImageOnBottom,
				ImageCentered
			}

			/// <summary>
			/// Values are fixed at 26, 27 and 29 rather than counted. 0 and 28 have no member.
			/// </summary>
			public enum JobActionSource
			{
				AndroidApp = 26,
				IosApp = 27,
				IPadApp = 29
			}

			/// <summary>
			/// Shares its name with MyJobs.LabelType, so code must qualify it by its nested class
			/// to pick the right one.
			/// </summary>
			public enum LabelType
			{
				H1,
				H1Blue,
				PinkH1,
				P,
				Input,
				TinyInput,
				TappableInput,
				Label,
				SmallLabelLink,
				LargeGrey,
				SmallGrey,
				TinyGrey,
				MicroGrey,
				TinyGreen,
				Success,
				Button,
				Error,
				Skills,
				HelpTextItalics,
				PrimaryCTALarge,
				TransparentUnderlineP,
				Secondary
			}

			/// <summary>
			/// token is the only lowercase member, so its name text differs in style from the
			/// others. Renaming any member changes what ToString returns for it.
			/// </summary>
			public enum LocalStorage
			{
				DeepLinkInUse,
				UserInformation,
				token,
				Criteria,
				ExceptionMessageShownDate

			}

			public enum MessagingCenterMessages
			{
				ToggleConnectivityMessage
			}

			public enum MimeTypes
			{
				pdf,
				txt,
				doc,
				docx,
				rtf
			}

			public enum ReturnKeyType
			{
				Go,
				Next,
				Done,
				Send,
				Search,
				Default
			}

			/// <summary>
			/// None is 0 here, so Shortlist=1, Apply=2 and Discard=3. These values are one higher
			/// than the matching MyJobsTab members (Shortlisted=0, Applied=1, Discarded=2).
			/// </summary>
			public enum SubTabIndex
			{
				None,
				Shortlist,
				Apply,
				Discard
			}

			/// <summary>
			/// None is pinned to -1 so the rest start at 0: JobsFeed=0, MyJobs=1, Profile=2,
			/// Settings=3.
			/// </summary>
			public enum TabIndex
			{
				None = -1,
				JobsFeed,
				MyJobs,
				Profile,
				Settings
			}

			public enum ToastType
			{
				Saved,
				MessageSent,
				Deleted
			}

			public enum Tutorial
			{
				JobStack,
				JobStackShortlist,
				UploadCVFromDevice
			}

			public enum UserFeedbackType
			{
				Willingly,
				Issue,
				ServerError
			}
		}

		public class MyJobs
		{
			public enum LabelType
			{
				JobTitle,
				CompanyName
			}
		}

		public class GA
		{
			/// <summary>
			/// Members are numbered implicitly (sign_in=0, register=1, and so on), so inserting one
			/// before the end renumbers every later member. Names are snake_case, except for the
			/// mixed-case build_profile_withCV.
			/// </summary>
			public enum EventAction
			{
				//Analytics Event Action for event name
				sign_in,
				register,
				explore_jobs,
				date_posted_anytime,
				date_posted_today,
				date_posted_last_three_days,
				date_posted_last_week,
				cover_letter_save,
				personal_statement_save,
				work_experience_save,
				received_notification,
				open_push_notification,
				open_deeplink,
				job_alert_email,
				back_to_stack,
				apply,
				discard_job_button,
				shortlist_job_button,
				jobseeker_application,
				jobseeker_registration,
				quick_reg,
				send_application_stack,
				send_application_shortlist,
				cv_upload_from_device,
				cv_upload_fail,
				cv_upload_successful,
				build_profile_withCV,
				build_profile_manual,
				cv_upload_internal,
				recruiter_searchable,
				recruiter_not_searchable,
				job_alerts_enabled,
				job_alerts_disabled,
				brarerel_contact_enabled,
				brarerel_marketing_disabled,
				brarerel_marketing_enabled,
				brarerel_contact_disabled,
				third_party_marketing_enabled,
				third_party_marketing_disabled,
				sign_out,
				job_stack_tab,
				job_list_tab,
				settings_tab,
				profile_tab,
				myjobs_tab,
				search_criteria,
				job_click,
				discard_job,
				shortlist_job,
				jobstack_count,
				good_results,
				bad_results,
				app_reviewed,
				not_reviewed,
				positive_feedback,
				negative_feedback,
				no_search_results,
				sign_in_successful,
				refine_jobs,
				send_email,
				send_application_discard,
				cv_upload_external,
				user_notification_enabled,
				user_notification_disabled,
				send_application_list,
				toggle_to_joblist,
				toggle_to_jobstack,
				twice_daily,
				daily,
				weekly,
				off
			}

			public enum EventCategory
			{
				key_event,
				click_event,
				visit_event,
				insights_event
			}

			public enum EventLabel
			{
				JobStackView,
				ListView,
				DiscardTab,
				ShortlistTab,
				AppliedTab,
				RegisterTab,
				first_time,
				amend,
				signed_out,
				SignInTab
			}

			public enum InsightsEvent
			{
				JobsUpdated,
				ProfileUpdated,
				CriteriaUpdated
			}

			public enum SpeedTracker
			{
				Core,
				Dashboard,
				JobStack
			}

			public enum TimingAction
			{
				app_launch_core,
				app_launch_dashboard,
				app_launch_jobstack,
				signin,
				register
			}

			public enum TimingCategory
			{
				timed_event
			}
		}

		public class Test
		{
			public enum CustomNavBar
			{
				BackBtn
			}

			public enum EditTextView
			{
				EditProfileTxt
			}

			public enum HomeView
			{
				SearchJobsBtn,
				SignInBtn,
				RegisterBtn
			}

			public enum JobDetailsView
			{
				JobTitleLbl,
				ShortlistJobDetailsBtn,
				CloseJobDetailsBtn
			}

			public enum JobStackView
			{
				ShortlistJobstackBtn,
				JobStackCrd,
				JobTitleJobStackLbl
			}

			public enum JobTitlesView
			{
				AddJobTitleStepsTxt,
				AddJobTitleStepsBtn
			}

			public enum JobTypesView
			{
				SeeJobRecsStepsBtn
			}

			public enum LocationsView
			{
				AddLocationStepsTxt,
				LocationsStepsLst
			}

			public enum MyJobsView
			{
				ShortlistedJobLbl
			}

			public enum Popups
			{
				LoaderPop,
				DismissTutorialBtn,
				CancelPopUp
			}

			public enum ProfileView
			{
				ChangeCvProfileBtn,
				CoverLetterAddProfileBtn,
				CoverLetterEditProfileBtn,
				CoverLetterTxt,
				PersonalStmtAddProfileBtn,
				PersonalStmtEditProfileBtn,
				WorkHistoryAddProfileBtn,
				WorkHistoryEditProfileBtn,
				WorkHistoryViewAllLnk,
				WorkHistoryLst,
				QualificationsAddProfileBtn,
				QualificationsEditProfileBtn,
				QualificationsViewAllLnk,
				SkillsExpertiseAddProfileBtn,
				SkillsExpertiseEditProfileBtn,
				SkillsExpertiseViewAllLnk,
				CountryProfileList,
				TownProfileTxt,
				PostcodeProfileTxt,
				PostcodeProfilebtn,
				PhoneNumberProfileBtn,
				PhoneNumberProfileTxt,
				NationalityProfileTxt,
				NationalityAddProfileBtn
			}

			public enum QualificationsView
			{
				QualificationsTypePkr,
				InstitutionNameTxt,
				StartDateQualificationsPkr,
				EndDateQualificationsPkr,
				QualificationNameTxt,
				GradePkr
			}

			public enum SalaryView
			{
				MinSalaryStepsTxt,
				PerHourStepsLnk
			}

			public enum SectorsView
			{
				SectorStepsLst
			}

			public enum SettingsView
			{
				SignOutLnk
			}

			public enum SignInRegisterView
			{
				EmailAddressTxt,
				PasswordTxt,
				FirstNameRegTxt,
				LastNameRegTxt,
				SignInRegBtn
			}

			public enum SkillsView
			{
				SkillEntryTxt,
				AddSkillsBtn
			}

			public enum WorkHistoryView
			{
				JobTitleWorkHistTxt,
				CompNameWorkHistTxt,
				StartDateWorkHistPkr,
				EndDateWorkHistPkr,
				WorkHereWorkHistChk,
				DoThereWorkHistEdt
			}
		}

		/// <summary>
		/// Values run from 1 to 5, then jump to 8 and 9. 0, 6 and 7 name no member, so an
		/// ErrorDetails whose MessageType is never set holds 0.
		/// </summary>
		public enum LogMessageType
		{
			Error = 1,
			Warning = 2,
			JobSearchTimeout = 3,
			Information = 4,
			JobSearchSessionTimeout = 5,
			DatabaseError = 8,
			JavascriptError = 9
		}
	}
}
