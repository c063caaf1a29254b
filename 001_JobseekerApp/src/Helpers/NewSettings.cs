/*
 * Keeps the app's saved flags, counters and last-active time as properties that read and write
 * straight through a platform ISettings store, and raises PropertyChanged when a stored value
 * changes. Nothing is cached here. Every get looks up the store through DependencyService and asks
 * for the value with a typed default. Every set first reads the current value and returns early
 * when it is equal, then writes and notifies. The shared Instance is built lazily on first access,
 * and ClearSettings empties the store in one call without raising any notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JobseekerApp.ServiceInterfaces;
using Xamarin.Forms;

namespace JobseekerApp.Helpers
{
	public class NewSettings : INotifyPropertyChanged 
    {
    	/// <summary>
    	/// Backing field for Instance; it stays null until the Instance getter first runs.
    	/// </summary>
    	static NewSettings instance = null;
        /// <summary>
        /// Each key string is identical to the name of the property that uses it, so the key passed
        /// to OnPropertyChanged also serves as the property name that listeners compare against;
        /// renaming one without the other breaks that match.
        /// </summary>
        const string ShortlistViewSwippedDiscardKey = "ShortlistViewSwippedDiscard";
        const string DiscardViewSwippedShortlistKey = "DiscardViewSwippedShortlist";
        const string ListViewSelectedKey = "ListViewSelected";
        const string ListViewButtonAnimatedKey = "ListViewButtonAnimated";
        const string ListViewSlideAnimatedKey = "ListViewSlideAnimated";
        const string AppOpenCountKey = "AppOpenCount";
        const string ShortlistCountKey = "ShortlistCount";
        const string DiscardCountKey = "DiscardCount";
        const string ApplicationMadeCountKey = "ApplicationMadeCount";
        const string BadResultsShownKey = "BadResultsShown";
        const string GoodResultsShownKey = "GoodResultsShown";
        const string RequestFeedbackShownKey = "RequestFeedbackShown";
        const string UserWentToRateAppKey = "UserWentToRateApp";
        const string OfflineMessgeShownKey = "OfflineMessgeShown";
        const string LastJobDiscardedKey = "LastJobDiscarded";
        const string JobStackTutorialShownKey = "JobStackTutorialShown";
        const string JobStackShortlistTutorialShownKey = "JobStackShortlistTutorialShown";
        const string JobTitlesTutorialShownKey = "JobTitlesTutorialShown";
        const string LastUserActiveTimeKey = "LastUserActiveTime";

        /// <summary>
        /// The constructor is public, so callers may create objects besides Instance; they share
        /// the stored values but each keeps its own PropertyChanged subscribers.
        /// </summary>
        public NewSettings()
        {
        }

        public static NewSettings Instance
        {
            get
            {
                // The object is built on the first read, and every later read returns that same
                // object.
                if (instance == null)
                {
                    instance = new NewSettings();
                }
                    
                return instance;
            }
        }

        /// <summary>
        /// Resolved anew on every access, so an ISettings implementation must be registered with
        /// DependencyService before any property here is read or written.
        /// </summary>
        static ISettings AppSettings
        {
            get
            {
                return DependencyService.Get<ISettings>();
            }
        }


        /// <summary>
        /// Pattern shared by every bool and int property below: the getter returns the stored
        /// value, or the given default (false here) when the key has never been written.
        /// </summary>
        public bool ShortlistViewSwippedDiscard 
        {
            get
            {
                return AppSettings.GetValueOrDefault(ShortlistViewSwippedDiscardKey, false);
            }
    		set 
        	{        		
				// The comparison reads the store once; without it, assigning the value already
				// stored would still write and raise PropertyChanged.
				if (ShortlistViewSwippedDiscard == value)
				{
                    return;
				}
			 		
                AppSettings.AddOrUpdateValue(ShortlistViewSwippedDiscardKey, value);

				OnPropertyChanged(ShortlistViewSwippedDiscardKey);
            }
        }

        public bool DiscardViewSwippedShortlist 
        {
            get
            {
                return AppSettings.GetValueOrDefault(DiscardViewSwippedShortlistKey, false);
            }
            set 
            {        		
                if (DiscardViewSwippedShortlist == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(DiscardViewSwippedShortlistKey, value);

                OnPropertyChanged(DiscardViewSwippedShortlistKey);
            }
        }

        public bool ListViewSelected 
        {
            get
            {
                return AppSettings.GetValueOrDefault(ListViewSelectedKey, false);
            }
            set 
            {        		
                if (ListViewSelected == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(ListViewSelectedKey, value);

                OnPropertyChanged(ListViewSelectedKey);
            }
        }

        public bool ListViewButtonAnimated 
        {
            get
            {
                return AppSettings.GetValueOrDefault(ListViewButtonAnimatedKey, false);
            }
            set 
            {        		
                if (ListViewButtonAnimated == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(ListViewButtonAnimatedKey, value);

                OnPropertyChanged(ListViewButtonAnimatedKey);
            }
        }

        public bool ListViewSlideAnimated 
        {
            get
            {
                return AppSettings.GetValueOrDefault(ListViewSlideAnimatedKey, false);
            }
            set 
            {        		
                if (ListViewSlideAnimated == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(ListViewSlideAnimatedKey, value);

                OnPropertyChanged(ListViewSlideAnimatedKey);
            }
        }

        /// <summary>
        /// Counters default to 0 when never written. An increment such as AppOpenCount++ reads once
        /// and then sets: with 3 stored it writes 4 and raises a change named AppOpenCount, while
        /// assigning 3 again does nothing.
        /// </summary>
        public int AppOpenCount 
        {
            get
            {
                return AppSettings.GetValueOrDefault(AppOpenCountKey, 0);
            }
            set 
            {        		
                if (AppOpenCount == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(AppOpenCountKey, value);

                OnPropertyChanged(AppOpenCountKey);
            }
        }

        public int ShortlistCount 
        {
            get
            {
                return AppSettings.GetValueOrDefault(ShortlistCountKey, 0);
            }
            set 
            {        		
                if (ShortlistCount == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(ShortlistCountKey, value);

                OnPropertyChanged(ShortlistCountKey);
            }
        }

        public int DiscardCount 
        {
            get
            {
                return AppSettings.GetValueOrDefault(DiscardCountKey, 0);
            }
            set 
            {        		
                if (DiscardCount == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(DiscardCountKey, value);

                OnPropertyChanged(DiscardCountKey);
            }
        }

        public int ApplicationMadeCount 
        {
            get
            {
                return AppSettings.GetValueOrDefault(ApplicationMadeCountKey, 0);
            }
            set 
            {        		
                if (ApplicationMadeCount == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(ApplicationMadeCountKey, value);

                OnPropertyChanged(ApplicationMadeCountKey);
            }
        }


        public bool BadResultsShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(BadResultsShownKey, false);
            }
            set 
            {        		
                if (BadResultsShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(BadResultsShownKey, value);

                OnPropertyChanged(BadResultsShownKey);
            }
        }

        public bool GoodResultsShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(GoodResultsShownKey, false);
            }
            set 
            {        		
                if (GoodResultsShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(GoodResultsShownKey, value);

                OnPropertyChanged(GoodResultsShownKey);
            }
        }

        public bool RequestFeedbackShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(RequestFeedbackShownKey, false);
            }
            set 
            {        		
                if (RequestFeedbackShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(RequestFeedbackShownKey, value);

                OnPropertyChanged(RequestFeedbackShownKey);
            }
        }

        public bool UserWentToRateApp 
        {
            get
            {
                return AppSettings.GetValueOrDefault(UserWentToRateAppKey, false);
            }
            set 
            {        		
                if (UserWentToRateApp == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(UserWentToRateAppKey, value);

                OnPropertyChanged(UserWentToRateAppKey);
            }
        }

        public bool OfflineMessgeShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(OfflineMessgeShownKey, false);
            }
            set 
            {        		
                if (OfflineMessgeShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(OfflineMessgeShownKey, value);

                OnPropertyChanged(OfflineMessgeShownKey);
            }
        }

        public bool LastJobDiscarded 
        {
            get
            {
                return AppSettings.GetValueOrDefault(LastJobDiscardedKey, false);
            }
            set 
            {        		
                if (LastJobDiscarded == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(LastJobDiscardedKey, value);

                OnPropertyChanged(LastJobDiscardedKey);
            }
        }

        public bool JobStackTutorialShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(JobStackTutorialShownKey, false);
            }
            set 
            {        		
                if (JobStackTutorialShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(JobStackTutorialShownKey, value);

                OnPropertyChanged(JobStackTutorialShownKey);
            }
        }

        public bool JobStackShortlistTutorialShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(JobStackShortlistTutorialShownKey, false);
            }
            set 
            {        		
                if (JobStackShortlistTutorialShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(JobStackShortlistTutorialShownKey, value);

                OnPropertyChanged(JobStackShortlistTutorialShownKey);
            }
        }

        public bool JobTitlesTutorialShown 
        {
            get
            {
                return AppSettings.GetValueOrDefault(JobTitlesTutorialShownKey, false);
            }
            set 
            {        		
                if (JobTitlesTutorialShown == value)
                {
                    return;
                }

                AppSettings.AddOrUpdateValue(JobTitlesTutorialShownKey, value);

                OnPropertyChanged(JobTitlesTutorialShownKey);
            }
        }

        /// <summary>
        /// Null until a time is saved, so a fresh install reads as never logged.
        /// </summary>
        public DateTime? LastUserActiveTime 
        {
            get
            {
                // DateTime.MinValue is the default for a missing key and is mapped to null, so a
                // stored MinValue would also read back as null.
                var time = AppSettings.GetValueOrDefault(LastUserActiveTimeKey, DateTime.MinValue);
                return time == DateTime.MinValue ? (DateTime?)null : time;
            }
            set 
            {        		
                // Lifted comparison of nullables: null equals null, and a time equals the same
                // time, so either case returns without writing or notifying.
                if (LastUserActiveTime == value)
                {
                    return;
                }

                // Only a non-null value is written; assigning null leaves any stored time in
                // place, so the next read still returns it, while PropertyChanged is raised all
                // the same.
                if (value != null)
                {
                    AppSettings.AddOrUpdateValue(LastUserActiveTimeKey, (DateTime)value);
                }

                OnPropertyChanged(LastUserActiveTimeKey);
            }
        }

        /// <summary>
        /// After ISettings.Clear every property reads its default again (false, 0 or null); no
        /// PropertyChanged is raised here, so listeners are not told.
        /// </summary>
        public void ClearSettings()
        {
            AppSettings.Clear();
        }

		#region INotifyPropertyChanged implementation

		/// <summary>
		/// Raised only by the object whose setter ran, and only when the stored value actually
		/// changed.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Receives the key string, which matches the property name; being public and virtual, it
        /// can be called by other code or extended in a subclass.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first means a handler removed on another thread between the
			// null check and the call cannot leave a null delegate to invoke.
			var changed = PropertyChanged;

            if (changed != null)
            {
                changed(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
