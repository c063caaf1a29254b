#region

using System;

#endregion

namespace JobseekerApp.Annotations
{
	/// <summary>
	///     This attribute can be applied on methods or properties that notifies about change of a property with a specified name.
	///     This will inform the inspector that property changed for that name is invoked.
	/// </summary>
	/// <example>
	///     <code>
	/// [NotifyPropertyChangedInvocator]
	/// private void RaisePropertyChanged([CallerMemberName]string propertyName = null) {
	///     if (PropertyChanged != null) { 
	///         PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); 
	///     }
	/// }        
	/// 
	/// private string _name;
	/// public string Name { 
	///     get { return _name; }
	///     set {
	///         _name = value;
	///         RaisePropertyChanged();
	///     }
	/// }
	///     </code>
	/// </example>
	[AttributeUsage (AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
		/// <summary>
		/// With no name, the marked method is taken to receive the property name itself, as in the
		/// example above.
		/// </summary>
		public NotifyPropertyChangedInvocatorAttribute ()
		{
		}

		/// <summary>
		/// Names the parameter that carries the property name. It is matched by name, so it has to
		/// follow renames.
		/// </summary>
		public NotifyPropertyChangedInvocatorAttribute (string parameterName)
		{
			ParameterName = parameterName;
		}

		/// <summary>
		/// Null when the parameterless constructor was used.
		/// </summary>
		public string ParameterName { get; private set; }
	}
}
