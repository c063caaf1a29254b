#region

using System;

#endregion

namespace JobseekerApp.Annotations
{
	/// <summary>
	///     Indicates that the value of the marked element could be <c>null</c> sometimes,
	///     so the check for <c>null</c> is necessary before its usage
	/// </summary>
	/// <example><code>
	/// [CanBeNull] public Object Test() { return null; }
	/// public void UseTest() {
	///   var p = Test();
	///   var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
	/// }
	/// </code></example>
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
	                 AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
	public sealed class CanBeNullAttribute : Attribute
	{
	}

	/// <summary>
	///     Indicates that the value of the marked element could never be <c>null</c>
	/// </summary>
	/// <example><code>
	/// [NotNull] public Object Foo() {
	///   return null; // Warning: Possible 'null' assignment
	/// }
	/// </code></example>
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
	                 AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	///     Indicates that collection or enumerable value does not contain null elements
	/// </summary>
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter |
	                 AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
	public sealed class ItemNotNullAttribute : Attribute
	{
	}

	/// <summary>
	///     Indicates that collection or enumerable value can contain null elements
	/// </summary>
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter |
	                 AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
	public sealed class ItemCanBeNullAttribute : Attribute
	{
	}

	/// <summary>
	///     Indicates that marked method builds string by format pattern and (optional) arguments.
	///     Parameter, which contains format string, should be given in constructor. The format string
	///     should be in <see cref="string.Format(IFormatProvider,string,object[])" />-like form
	/// </summary>
	/// <example><code>
	/// [StringFormatMethod("message")]
	/// public void ShowError(string message, params object[] args) { /* do something */ }
	/// public void Foo() {
	///   ShowError("Failed: {0}"); // Warning: Non-existing agument in format string
	/// }
	/// </code></example>
	[AttributeUsage (AttributeTargets.Constructor | AttributeTargets.Method |
	                 AttributeTargets.Property | AttributeTargets.Delegate)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		/// <param name="formatParameterName">
		///     Specifies which parameter of an annotated method should be treated as format-string
		/// </param>
		public StringFormatMethodAttribute (string formatParameterName)
		{
			// The parameter is matched by name and the compiler does not check it, so a renamed
			// parameter needs this string updated too.
			FormatParameterName = formatParameterName;
		}

		/// <summary>
		/// Set once here. The private setter keeps it fixed after construction, as with the other
		/// attribute properties.
		/// </summary>
		public string FormatParameterName { get; private set; }
	}

	/// <summary>
	///     Indicates that the value of the marked type (or its derivatives)
	///     cannot be compared using '==' or != operators and <c>Equals()</c>
	///     should be used instead. However, using '==' or != for comparison
	///     with <c>null</c> is always permitted.
	/// </summary>
	/// <example><code>
	/// [CannotApplyEqualityOperator]
	/// class NoEquality { }
	/// class UsesNoEquality {
	///   void Test() {
	///     var ca1 = new NoEquality();
	///     var ca2 = new NoEquality();
	///     if (ca1 != null) { // OK
	///       bool condition = ca1 == ca2; // Warning
	///     }
	///   }
	/// }
	/// </code></example>
	[AttributeUsage (AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Struct)]
	public sealed class CannotApplyEqualityOperatorAttribute : Attribute
	{
	}

	/// <summary>
	///     When applied to a target attribute, specifies a requirement for any type marked
	///     with the target attribute to implement or inherit specific type or types
	/// </summary>
	/// <example><code>
	/// [BaseTypeRequired(typeof(IComponent)] // Specify requirement
	/// public class ComponentAttribute : Attribute { }
	///
	/// [Component] // ComponentAttribute requires implementing IComponent interface
	/// public class MyComponent : IComponent { }
	/// </code></example>
	[BaseTypeRequired (typeof (Attribute))]
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		/// <param name="baseType">Specifies the type that all types which are marked with
		/// the target attribute must inherit or implement</param>
		public BaseTypeRequiredAttribute ([NotNull] Type baseType)
		{
			// Stored as given. The constructor does not check the [NotNull] promise.
			BaseType = baseType;
		}

		[NotNull]
		public Type BaseType { get; private set; }
	}

	/// <summary>
	///     Indicates that the marked symbol is used implicitly
	///     (e.g. via reflection, in external library), so this symbol
	///     will not be marked as unused (as well as by other usage inspections)
	/// </summary>
	[AttributeUsage (AttributeTargets.All)]
	public sealed class UsedImplicitlyAttribute : Attribute
	{
		/// <summary>
		/// The parameterless and one-flag overloads fill the missing flags with Default.
		/// </summary>
		public UsedImplicitlyAttribute ()
			: this (ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
		{
		}

		public UsedImplicitlyAttribute (ImplicitUseKindFlags useKindFlags)
			: this (useKindFlags, ImplicitUseTargetFlags.Default)
		{
		}

		public UsedImplicitlyAttribute (ImplicitUseTargetFlags targetFlags)
			: this (ImplicitUseKindFlags.Default, targetFlags)
		{
		}

		/// <summary>
		/// Every overload ends here. Both flag sets are stored without validation.
		/// </summary>
		public UsedImplicitlyAttribute (
			ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
		{
			UseKindFlags = useKindFlags;
			TargetFlags = targetFlags;
		}

		/// <summary>
		/// Default is the value the shorter constructors pass.
		/// </summary>
		public ImplicitUseKindFlags UseKindFlags { get; private set; }

		public ImplicitUseTargetFlags TargetFlags { get; private set; }
	}
}
