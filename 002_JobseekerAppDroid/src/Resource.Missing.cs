// The members of the app's Resource class that the designer files and the code use and that no designer file
// declares: the drawables, ids and style the code reads (values fresh for their types, beside the ids the designer
// files give), and the Styleable arrays that Resource.Styleable.Designer.cs fills and Resource.Designer.cs reads.
#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("JobseekerApp.Droid.Resource", IsApplication = true)]

namespace JobseekerApp.Droid
{
	public partial class Resource
	{
		public partial class Drawable
		{
			/// <summary>
			/// Drawable, Id and Style are partial classes, so these constants join the members the
			/// designer files declare, and a name declared in both places stops the build. As
			/// consts, their values are copied at compile time into every assembly that reads them,
			/// so a changed value takes effect only after those assemblies are rebuilt.
			/// </summary>
			public const int brarerel_date_picker_layer_list = 2130837764;
			public const int icon_notifications = 2130837765;
			public const int output = 2130837766;
			public const int profile_img_border = 2130837767;
		}

		public partial class Id
		{
			public const int shape_id = 2131493036;
			public const int underlineBackground = 2131493037;
		}

		public partial class Style
		{
			public const int BrarerelBottomBarTab = 2131427708;
		}

		public partial class Styleable
		{
			/// <summary>
			/// These arrays stay null until Resource.Styleable.Designer.cs assigns them, so code
			/// that reads one before that gets null, and indexing it throws.
			/// </summary>
			public static int[] ActionBar;
			public static int[] ActionBarLayout;
			public static int[] ActionMenuItemView;
			// The ActionMenuView styleable has no attributes.
			public static int[] ActionMenuView = new int[0];
			public static int[] ActionMode;
			public static int[] ActivityChooserView;
			public static int[] AdsAttrs;
			public static int[] AlertDialog;
			public static int[] AppBarLayout;
			public static int[] AppBarLayout_LayoutParams;
			public static int[] AppCompatImageView;
			public static int[] AppCompatTextView;
			public static int[] AppCompatTheme;
			public static int[] BottomSheetBehavior_Params;
			public static int[] ButtonBarLayout;
			public static int[] CardView;
			public static int[] CollapsingAppBarLayout_LayoutParams;
			public static int[] CollapsingToolbarLayout;
			public static int[] CompoundButton;
			public static int[] CoordinatorLayout;
			public static int[] CoordinatorLayout_LayoutParams;
			public static int[] DesignTheme;
			public static int[] DrawerArrowToggle;
			public static int[] FloatingActionButton;
			public static int[] ForegroundLinearLayout;
			public static int[] LinearLayoutCompat;
			public static int[] LinearLayoutCompat_Layout;
			public static int[] ListPopupWindow;
			public static int[] LoadingImageView;
			public static int[] MapAttrs;
			public static int[] MediaRouteButton;
			public static int[] MenuGroup;
			public static int[] MenuItem;
			public static int[] MenuView;
			public static int[] NavigationView;
			public static int[] PopupWindow;
			public static int[] PopupWindowBackgroundState;
			public static int[] RecyclerView;
			public static int[] ScrimInsetsFrameLayout;
			public static int[] ScrollingViewBehavior_Params;
			public static int[] SearchView;
			public static int[] SignInButton;
			public static int[] SnackbarLayout;
			public static int[] Spinner;
			public static int[] SwitchCompat;
			public static int[] TabItem;
			public static int[] TabLayout;
			public static int[] TextAppearance;
			public static int[] TextInputLayout;
			public static int[] Toolbar;
			/// <summary>
			/// Inside Styleable, the simple names View and Toolbar refer to these int[] fields, not
			/// to the Android types of the same name.
			/// </summary>
			public static int[] View;
			public static int[] ViewBackgroundHelper;
			public static int[] ViewStubCompat;
		}
	}
}
