/*
 * A bindable skill entry: each setter ignores an unchanged value and otherwise raises
 * PropertyChanged so bound views refresh. AutomationId is left out of Newtonsoft JSON
 * serialization.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class Skill : INotifyPropertyChanged
    {
        int id;
        /// <summary>
        /// Skills start selected, so long names are shortened by default.
        /// </summary>
        bool selected = true;
        string name;
        string automationId;

        public int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                // Ordinal comparison, so a change that differs only in case still counts as new.
                if (String.Equals(name, value, StringComparison.Ordinal))
                    return;

                name = value;
                // NameTruncated has no setter, so Name and Selected raise it themselves because
                // its value depends on both.
                OnPropertyChanged("NameTruncated");
                OnPropertyChanged("Name");
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;

                selected = value;
                OnPropertyChanged("NameTruncated");
                OnPropertyChanged("Selected");
            }
        }

        public string NameTruncated
        {
            get
            {
                if (Selected)
                {
                    // Only names over 30 characters are cut: a 40-character name becomes its first
                    // 12 characters plus '...', 15 in all; a 30-character name is returned whole.
                    if (!string.IsNullOrEmpty(Name) && Name.Length > 30)
                    {
                        return $"{Name.Substring(0,12)}...";
                    }
                    
                    return Name;
                }
                else
                {
                    return Name;
                }
            }
        }
        [JsonIgnore]
        public string AutomationId
        {
            get { return automationId; }
            set
            {
                if (String.Equals(automationId, value, StringComparison.Ordinal))
                    return;

                automationId = value;
                OnPropertyChanged("AutomationId");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first keeps a concurrent unsubscribe from making the
            // call below hit null.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed == null)
                return;

            changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
