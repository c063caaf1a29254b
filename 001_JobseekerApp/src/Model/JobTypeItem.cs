/*
 * A selectable, data-bound list entry with a display name, a selected flag and a background
 * colour. Each setter raises PropertyChanged only when the stored value really changes, so bound
 * views refresh without redundant notifications. Two static properties build the preset job-type
 * and job-hours option lists from enum values, and every entry in them starts out selected.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Xamarin.Forms;
using JobseekerApp.Resources;
using JobseekerApp.Extensions;

namespace JobseekerApp.Model
{
    public class JobTypeItem : INotifyPropertyChanged
    {
		/// <summary>
		/// Setting the properties here runs their setters, but no handler can be attached yet, so
		/// no PropertyChanged fires during construction.
		/// </summary>
		public JobTypeItem(string name, bool selected = true)
		{
			Name = name;
			Selected = selected;

			BackgroundColor = Colour.White;
		}

        string name;
        public string Name
        {
            get { return name; }
            set
            {
                // Ordinal comparison treats two nulls as equal, so assigning null over null raises
                // nothing.
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;

                name = value;

                OnPropertyChanged("Name");
            }
        }

        bool selected;
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;

                selected = value;

                OnPropertyChanged("Selected");
            }
        }

        Color backgroundColor;
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                if (Equals(backgroundColor, value))
                    return; 
                
                backgroundColor = value;

                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Every read builds a new list of new items, so selection changes made to one result are
        /// lost unless the caller keeps that list.
        /// </summary>
        public static List<JobTypeItem> JobTypeItems
		{
			get
			{
				var types = new List<JobTypeItem>();

				types.Add(new JobTypeItem(Enums.Jobs.Types.Permanent.ToFriendlyString(), true));
				types.Add(new JobTypeItem(Enums.Jobs.Types.Temporary.ToFriendlyString(), true));
				types.Add(new JobTypeItem(Enums.Jobs.Types.Contract.ToFriendlyString(), true));

				return types;
			}
		}

		public static List<JobTypeItem> JobHoursItems
		{
			get
			{
				var hours = new List<JobTypeItem>();

				hours.Add(new JobTypeItem(Enums.Jobs.Types.IsFullTime.ToFriendlyString(), true));
				hours.Add(new JobTypeItem(Enums.Jobs.Types.IsPartTime.ToFriendlyString(), true));

				return hours;
			}
		}

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
	}
}
