/*
 * Declares sealed attribute classes that hold no logic of their own. Each one is either a bare
 * marker or a holder for values given when the attribute is applied. Their AttributeUsage settings
 * are the only rules they carry, and the compiler enforces them. Those settings limit each
 * attribute to the listed targets and, where AllowMultiple is true, allow repeated use on one
 * target. Nothing here reads the attributes back, so any effect depends on code that inspects
 * them.
 */
using System;

namespace JobseekerApp.Annotations
{
    /// <summary>
    /// Bare marker limited to parameters; with only an empty constructor, it is applied with no
    /// arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InstantHandleAttribute : Attribute
    {
        public InstantHandleAttribute()
        {
        }
    }

    /// <summary>
    /// Method-only, so putting it on a class, property or parameter is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PureAttribute : Attribute
    {
        public PureAttribute()
        {
        }
    }

    /// <summary>
    /// The combined flags let this one marker go on parameters, methods, fields and properties
    /// alike.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.Field |
        AttributeTargets.Property
    )]
    public sealed class ProvidesContextAttribute : Attribute
    {
        public ProvidesContextAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SourceTemplateAttribute : Attribute
    {
        public SourceTemplateAttribute()
        {
        }
    }

    /// <summary>
    /// AllowMultiple lets several instances sit on the same method or parameter, each holding its
    /// own named values.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = true)]
    public sealed class MacroAttribute : Attribute
    {
        public MacroAttribute()
        {
        }

        /// <summary>
        /// The public setters let these properties be given as named arguments when the attribute
        /// is applied. Any left unset keep their defaults: null for the strings and zero for
        /// Editable.
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// A plain int with no range check, so negative or large values are stored exactly as
        /// given.
        /// </summary>
        public int Editable { get; set; }

        public string Target { get; set; }
    }

    /// <summary>
    /// Assembly-level and repeatable, so an assembly can declare several format strings, one
    /// attribute for each.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
            // The format is stored as given, with no check for null or empty text.
            Format = format;
        }

        /// <summary>
        /// The private setter means the value can only come from the constructor argument.
        /// </summary>
        public String Format { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {
            Format = format;
        }

        public String Format { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
            Format = format;
        }

        public String Format { get; private set; }
    }


    /// <summary>
    /// Same shape as the three area attributes above: assembly-level, repeatable, and holding one
    /// format string fixed at construction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        public AspMvcMasterLocationFormatAttribute(string format)
        {
            Format = format;
        }

        public String Format { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {
            Format = format;
        }

        public String Format { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        public AspMvcViewLocationFormatAttribute(string format)
        {
            Format = format;
        }

        public String Format { get; private set; }
    }


    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
        public AspMvcMasterAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
        public AspMvcModelTypeAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcPartialViewAttribute : Attribute
    {
        public AspMvcPartialViewAttribute()
        {
        }
    }

    /// <summary>
    /// Unlike the parameter-only markers around it, this one accepts classes as well as methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class AspMvcSuppressViewErrorAttribute : Attribute
    {
        public AspMvcSuppressViewErrorAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    {
        public AspMvcDisplayTemplateAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
        public AspMvcEditorTemplateAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
        public AspMvcTemplateAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewAttribute : Attribute
    {
        public AspMvcViewAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcViewComponentAttribute : Attribute
    {
        public AspMvcViewComponentAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewComponentViewAttribute : Attribute
    {
        public AspMvcViewComponentViewAttribute()
        {
        }
    }

    /// <summary>
    /// Accepts parameters and properties but not methods, which sets it apart from the neighbouring
    /// view markers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
        public AspMvcActionSelectorAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class RazorSectionAttribute : Attribute
    {
        public RazorSectionAttribute()
        {
        }
    }

    /// <summary>
    ///     Indicates how method affects on a collection passed to it.
    /// </summary>
    /// <seealso cref="CollectionAccessType"/>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class CollectionAccessAttribute : Attribute
    {
        /// <summary>
        /// There is no parameterless overload, so every use must pass an access type, which is then
        /// read back unchanged.
        /// </summary>
        public CollectionAccessAttribute(CollectionAccessType collectionAccessType)
        {
            CollectionAccessType = collectionAccessType;
        }

        public CollectionAccessType CollectionAccessType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssertionMethodAttribute : Attribute
    {
        public AssertionMethodAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AssertionConditionAttribute : Attribute
    {
        /// <summary>
        /// The condition type is fixed at construction and cannot be changed afterwards because of
        /// the private setter.
        /// </summary>
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            ConditionType = conditionType;
        }

        /// <summary>
        ///     Specifies condition type
        /// </summary>
        public AssertionConditionType ConditionType { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked method unconditionally terminates control flow execution.
    /// For example, it could unconditionally throw exception
    /// </summary>
    [Obsolete("Use [ContractAnnotation('=> halt')] instead")]
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TerminatesProgramAttribute : Attribute
    {
        /// <summary>
        /// Because of the Obsolete mark, applying this attribute gives a compiler warning showing
        /// the message above, not an error.
        /// </summary>
        public TerminatesProgramAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LinqTunnelAttribute : Attribute
    {
        public LinqTunnelAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NoEnumerationAttribute : Attribute
    {
        public NoEnumerationAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RegexPatternAttribute : Attribute
    {
        public RegexPatternAttribute()
        {
        }
    }


    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlItemsControlAttribute : Attribute
    {
        public XamlItemsControlAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XamlItemBindingOfItemsControlAttribute : Attribute
    {
        public XamlItemBindingOfItemsControlAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspChildControlTypeAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are stored as given, with no null check. AllowMultiple lets one class
        /// carry a separate tag-name and control-type pair for each child tag.
        /// </summary>
        public AspChildControlTypeAttribute(string tagName, Type controlType)
        {
            TagName = tagName;
            ControlType = controlType;
        }

        public string TagName { get; private set; }

        public Type ControlType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspDataFieldAttribute : Attribute
    {
        public AspDataFieldAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspDataFieldsAttribute : Attribute
    {
        public AspDataFieldsAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspMethodPropertyAttribute : Attribute
    {
        public AspMethodPropertyAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspRequiredAttributeAttribute : Attribute
    {
        /// <summary>
        /// The constructor does no null check of its own, whatever the parameter's attribute says;
        /// it stores the value passed.
        /// </summary>
        public AspRequiredAttributeAttribute([NotNull] string attribute)
        {
            // Here Attribute binds to this class's property, not to the System.Attribute base
            // type, because member lookup finds the property first.
            Attribute = attribute;
        }

        public string Attribute { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspTypePropertyAttribute : Attribute
    {
        /// <summary>
        /// A required bool, stored unchanged and exposed read-only.
        /// </summary>
        public AspTypePropertyAttribute(bool createConstructorReferences)
        {
            CreateConstructorReferences = createConstructorReferences;
        }

        public bool CreateConstructorReferences { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorImportNamespaceAttribute : Attribute
    {
        /// <summary>
        /// The namespace name is stored unchecked; the attribute is repeatable, so one assembly can
        /// list several.
        /// </summary>
        public RazorImportNamespaceAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorHelperCommonAttribute : Attribute
    {
        public RazorHelperCommonAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RazorLayoutAttribute : Attribute
    {
        public RazorLayoutAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteLiteralMethodAttribute : Attribute
    {
        public RazorWriteLiteralMethodAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteMethodAttribute : Attribute
    {
        public RazorWriteMethodAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : Attribute
    {
        public RazorWriteMethodParameterAttribute()
        {
        }
    }
    
    /// <summary>
    /// Named without the Attribute suffix, so it is applied as [NoReorder]. AttributeTargets.All
    /// lets it go on any target.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoReorder : Attribute
    {
        public NoReorder()
        {
        }
    }
}
