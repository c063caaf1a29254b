#region

using System;

#endregion

namespace JobseekerApp.Annotations
{
	/// <summary>
	///     Indicates that marked element should be localized or not
	/// </summary>
	/// <example><code>
	/// [LocalizationRequiredAttribute(true)]
	/// class Foo {
	///   string str = "my string"; // Warning: Localizable string
	/// }    
	/// </code></example>
	[AttributeUsage (AttributeTargets.All)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// Used without an argument, this means localization is required.
		/// </summary>
		public LocalizationRequiredAttribute () : this (true)
		{
		}

		public LocalizationRequiredAttribute (bool required)
		{
			// false marks the element as not needing localization.
			Required = required;
		}

		public bool Required { get; private set; }
	}

	/// <summary>
	///     Code analysis attribute which shows a value that used as a name
	/// </summary>
	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class ValueProviderAttribute : Attribute
	{
		/// <summary>
		/// The name is stored as given. [NotNull] on the property is a promise to analysis only.
		/// </summary>
		public ValueProviderAttribute (string name)
		{
			Name = name;
		}

		[NotNull]
		public string Name { get; private set; }
	}

	/// <summary>
	///     Indicates that parameter is invoker method or delegate
	/// </summary>
	/// <example><code>
	/// public void ExtensionPointSupport([InvokerParameterName] Action&lt;int&gt; action) { ...; }
	/// </code></example>
	[AttributeUsage (AttributeTargets.Parameter)]
	public sealed class InvokerParameterNameAttribute : Attribute
	{
	}

	/// <summary>
	///     Marks a method to be a contract annotation which specify a behavior of annotated code depending
	///     on the values of arguments – what happens if values are <c>null</c>, are empty or so.
	/// </summary>
	/// <example><code>
	/// [ContractAnnotation("value: null => enabled, yes")]
	/// public void X([CanBeNull] object value, bool enabled) { ... }
	///
	/// void Foo(object o) {
	///   X(o != null, false); // Warning: Contract "value: null" for X(o != null, false) is failed since it evaluates to false
	///   X(o != null, true);  // OK
	///   X(o != null, X(o.ToString() != null, true));   // OK
	///   X(o != null, X(o.ToString() == null, true));   // Warning: Contract "value: null" for X(o != null, X(o.ToString() == null, true)) is evaluated to false
	///   X(o != null, X(o.ToString() == null, false));  // OK
	/// }
	/// </code></example>
	[AttributeUsage (AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContractAnnotationAttribute : Attribute
	{
		/// <summary>
		/// forceFullStates defaults to false.
		/// </summary>
		public ContractAnnotationAttribute ([NotNull] string contract) : this (contract, false)
		{
		}

		public ContractAnnotationAttribute ([NotNull] string contract, bool forceFullStates)
		{
			// The contract text is not parsed here; only analysis tools interpret it.
			Contract = contract;
			ForceFullStates = forceFullStates;
		}

		public string Contract { get; private set; }

		public bool ForceFullStates { get; private set; }
	}
}
