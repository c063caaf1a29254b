#pragma warning disable 1591

namespace JobseekerApp.Droid {
    public partial class Resource {
        public class Integer {
            
            // aapt resource value: 0x7f0a0005
            public const int abc_config_activityDefaultDur = 2131361797;
            
            // aapt resource value: 0x7f0a0006
            public const int abc_config_activityShortDur = 2131361798;
            
            // aapt resource value: 0x7f0a0004
            public const int abc_max_action_buttons = 2131361796;
            
            // aapt resource value: 0x7f0a000a
            public const int bottom_sheet_slide_duration = 2131361802;
            
            // aapt resource value: 0x7f0a0007
            public const int cancel_button_image_alpha = 2131361799;
            
            // aapt resource value: 0x7f0a0009
            public const int design_snackbar_text_max_lines = 2131361801;
            
            // aapt resource value: 0x7f0a0000
            public const int google_play_services_version = 2131361792;
            
            // aapt resource value: 0x7f0a0001
            public const int mr_controller_volume_group_list_animation_duration_ms = 2131361793;
            
            // aapt resource value: 0x7f0a0002
            public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131361794;
            
            // aapt resource value: 0x7f0a0003
            public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131361795;
            
            // aapt resource value: 0x7f0a0008
            public const int status_bar_notification_info_maxnum = 2131361800;
            
            static Integer() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Integer() {
            }
        }
        
        public class Interpolator {
            
            // aapt resource value: 0x7f050000
            public const int mr_fast_out_slow_in = 2131034112;
            
            // aapt resource value: 0x7f050001
            public const int mr_linear_out_slow_in = 2131034113;
            
            static Interpolator() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Interpolator() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f030000
            public const int abc_action_bar_title_item = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int abc_action_bar_up_container = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int abc_action_bar_view_list_nav_layout = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int abc_action_menu_item_layout = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int abc_action_menu_layout = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int abc_action_mode_bar = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int abc_action_mode_close_item_material = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int abc_activity_chooser_view = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int abc_activity_chooser_view_list_item = 2130903048;
            
            // aapt resource value: 0x7f030009
            public const int abc_alert_dialog_button_bar_material = 2130903049;
            
            // aapt resource value: 0x7f03000a
            public const int abc_alert_dialog_material = 2130903050;
            
            // aapt resource value: 0x7f03000b
            public const int abc_dialog_title_material = 2130903051;
            
            // aapt resource value: 0x7f03000c
            public const int abc_expanded_menu_layout = 2130903052;
            
            // aapt resource value: 0x7f03000d
            public const int abc_list_menu_item_checkbox = 2130903053;
            
            // aapt resource value: 0x7f03000e
            public const int abc_list_menu_item_icon = 2130903054;
            
            // aapt resource value: 0x7f03000f
            public const int abc_list_menu_item_layout = 2130903055;
            
            // aapt resource value: 0x7f030010
            public const int abc_list_menu_item_radio = 2130903056;
            
            // aapt resource value: 0x7f030011
            public const int abc_popup_menu_item_layout = 2130903057;
            
            // aapt resource value: 0x7f030012
            public const int abc_screen_content_include = 2130903058;
            
            // aapt resource value: 0x7f030013
            public const int abc_screen_simple = 2130903059;
            
            // aapt resource value: 0x7f030014
            public const int abc_screen_simple_overlay_action_mode = 2130903060;
            
            // aapt resource value: 0x7f030015
            public const int abc_screen_toolbar = 2130903061;
            
            // aapt resource value: 0x7f030016
            public const int abc_search_dropdown_item_icons_2line = 2130903062;
            
            // aapt resource value: 0x7f030017
            public const int abc_search_view = 2130903063;
            
            // aapt resource value: 0x7f030018
            public const int abc_select_dialog_material = 2130903064;
            
            // aapt resource value: 0x7f030019
            public const int bb_bottom_bar_item_container = 2130903065;
            
            // aapt resource value: 0x7f03001a
            public const int bb_bottom_bar_item_container_tablet = 2130903066;
            
            // aapt resource value: 0x7f03001b
            public const int bb_bottom_bar_item_fixed = 2130903067;
            
            // aapt resource value: 0x7f03001c
            public const int bb_bottom_bar_item_fixed_tablet = 2130903068;
            
            // aapt resource value: 0x7f03001d
            public const int bb_bottom_bar_item_shifting = 2130903069;
            
            // aapt resource value: 0x7f03001e
            public const int design_bottom_sheet_dialog = 2130903070;
            
            // aapt resource value: 0x7f03001f
            public const int design_layout_snackbar = 2130903071;
            
            // aapt resource value: 0x7f030020
            public const int design_layout_snackbar_include = 2130903072;
            
            // aapt resource value: 0x7f030021
            public const int design_layout_tab_icon = 2130903073;
            
            // aapt resource value: 0x7f030022
            public const int design_layout_tab_text = 2130903074;
            
            // aapt resource value: 0x7f030023
            public const int design_menu_item_action_area = 2130903075;
            
            // aapt resource value: 0x7f030024
            public const int design_navigation_item = 2130903076;
            
            // aapt resource value: 0x7f030025
            public const int design_navigation_item_header = 2130903077;
            
            // aapt resource value: 0x7f030026
            public const int design_navigation_item_separator = 2130903078;
            
            // aapt resource value: 0x7f030027
            public const int design_navigation_item_subheader = 2130903079;
            
            // aapt resource value: 0x7f030028
            public const int design_navigation_menu = 2130903080;
            
            // aapt resource value: 0x7f030029
            public const int design_navigation_menu_item = 2130903081;
            
            // aapt resource value: 0x7f03002a
            public const int mr_chooser_dialog = 2130903082;
            
            // aapt resource value: 0x7f03002b
            public const int mr_chooser_list_item = 2130903083;
            
            // aapt resource value: 0x7f03002c
            public const int mr_controller_material_dialog_b = 2130903084;
            
            // aapt resource value: 0x7f03002d
            public const int mr_controller_volume_item = 2130903085;
            
            // aapt resource value: 0x7f03002e
            public const int mr_playback_control = 2130903086;
            
            // aapt resource value: 0x7f03002f
            public const int mr_volume_control = 2130903087;
            
            // aapt resource value: 0x7f030030
            public const int notification_media_action = 2130903088;
            
            // aapt resource value: 0x7f030031
            public const int notification_media_cancel_action = 2130903089;
            
            // aapt resource value: 0x7f030032
            public const int notification_template_big_media = 2130903090;
            
            // aapt resource value: 0x7f030033
            public const int notification_template_big_media_narrow = 2130903091;
            
            // aapt resource value: 0x7f030034
            public const int notification_template_lines = 2130903092;
            
            // aapt resource value: 0x7f030035
            public const int notification_template_media = 2130903093;
            
            // aapt resource value: 0x7f030036
            public const int notification_template_part_chronometer = 2130903094;
            
            // aapt resource value: 0x7f030037
            public const int notification_template_part_time = 2130903095;
            
            // aapt resource value: 0x7f030038
            public const int place_autocomplete_fragment = 2130903096;
            
            // aapt resource value: 0x7f030039
            public const int place_autocomplete_item_powered_by_google = 2130903097;
            
            // aapt resource value: 0x7f03003a
            public const int place_autocomplete_item_prediction = 2130903098;
            
            // aapt resource value: 0x7f03003b
            public const int place_autocomplete_progress = 2130903099;
            
            // aapt resource value: 0x7f03003c
            public const int select_dialog_item_material = 2130903100;
            
            // aapt resource value: 0x7f03003d
            public const int select_dialog_multichoice_material = 2130903101;
            
            // aapt resource value: 0x7f03003e
            public const int select_dialog_singlechoice_material = 2130903102;
            
            // aapt resource value: 0x7f03003f
            public const int SplashScreen = 2130903103;
            
            // aapt resource value: 0x7f030040
            public const int support_simple_spinner_dropdown_item = 2130903104;
            
            // aapt resource value: 0x7f030041
            public const int tabs = 2130903105;
            
            // aapt resource value: 0x7f030042
            public const int toolbar = 2130903106;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class Raw {
            
            // aapt resource value: 0x7f060000
            public const int gtm_analytics = 2131099648;
            
            static Raw() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Raw() {
            }
        }
        
        public class String {
            
            // aapt resource value: 0x7f09004f
            public const int ApplicationName = 2131296335;
            
            // aapt resource value: 0x7f09004e
            public const int Hello = 2131296334;
            
            // aapt resource value: 0x7f090036
            public const int abc_action_bar_home_description = 2131296310;
            
            // aapt resource value: 0x7f090037
            public const int abc_action_bar_home_description_format = 2131296311;
            
            // aapt resource value: 0x7f090038
            public const int abc_action_bar_home_subtitle_description_format = 2131296312;
            
            // aapt resource value: 0x7f090039
            public const int abc_action_bar_up_description = 2131296313;
            
            // aapt resource value: 0x7f09003a
            public const int abc_action_menu_overflow_description = 2131296314;
            
            // aapt resource value: 0x7f09003b
            public const int abc_action_mode_done = 2131296315;
            
            // aapt resource value: 0x7f09003c
            public const int abc_activity_chooser_view_see_all = 2131296316;
            
            // aapt resource value: 0x7f09003d
            public const int abc_activitychooserview_choose_application = 2131296317;
            
            // aapt resource value: 0x7f09003e
            public const int abc_capital_off = 2131296318;
            
            // aapt resource value: 0x7f09003f
            public const int abc_capital_on = 2131296319;
            
            // aapt resource value: 0x7f090040
            public const int abc_search_hint = 2131296320;
            
            // aapt resource value: 0x7f090041
            public const int abc_searchview_description_clear = 2131296321;
            
            // aapt resource value: 0x7f090042
            public const int abc_searchview_description_query = 2131296322;
            
            // aapt resource value: 0x7f090043
            public const int abc_searchview_description_search = 2131296323;
            
            // aapt resource value: 0x7f090044
            public const int abc_searchview_description_submit = 2131296324;
            
            // aapt resource value: 0x7f090045
            public const int abc_searchview_description_voice = 2131296325;
            
            // aapt resource value: 0x7f090046
            public const int abc_shareactionprovider_share_with = 2131296326;
            
            // aapt resource value: 0x7f090047
            public const int abc_shareactionprovider_share_with_application = 2131296327;
            
            // aapt resource value: 0x7f090048
            public const int abc_toolbar_collapse_description = 2131296328;
            
            // aapt resource value: 0x7f090023
            public const int accept = 2131296291;
            
            // aapt resource value: 0x7f090050
            public const int app_name = 2131296336;
            
            // aapt resource value: 0x7f09004a
            public const int appbar_scrolling_view_behavior = 2131296330;
            
            // aapt resource value: 0x7f090003
            public const int auth_google_play_services_client_facebook_display_name = 2131296259;
            
            // aapt resource value: 0x7f090002
            public const int auth_google_play_services_client_google_display_name = 2131296258;
            
            // aapt resource value: 0x7f09004b
            public const int bottom_sheet_behavior = 2131296331;
            
            // aapt resource value: 0x7f09004c
            public const int character_counter_pattern = 2131296332;
            
            // aapt resource value: 0x7f09001a
            public const int common_google_play_services_api_unavailable_text = 2131296282;
            
            // aapt resource value: 0x7f09000c
            public const int common_google_play_services_enable_button = 2131296268;
            
            // aapt resource value: 0x7f09000b
            public const int common_google_play_services_enable_text = 2131296267;
            
            // aapt resource value: 0x7f09000a
            public const int common_google_play_services_enable_title = 2131296266;
            
            // aapt resource value: 0x7f090009
            public const int common_google_play_services_install_button = 2131296265;
            
            // aapt resource value: 0x7f090007
            public const int common_google_play_services_install_text_phone = 2131296263;
            
            // aapt resource value: 0x7f090008
            public const int common_google_play_services_install_text_tablet = 2131296264;
            
            // aapt resource value: 0x7f090006
            public const int common_google_play_services_install_title = 2131296262;
            
            // aapt resource value: 0x7f090015
            public const int common_google_play_services_invalid_account_text = 2131296277;
            
            // aapt resource value: 0x7f090014
            public const int common_google_play_services_invalid_account_title = 2131296276;
            
            // aapt resource value: 0x7f090013
            public const int common_google_play_services_network_error_text = 2131296275;
            
            // aapt resource value: 0x7f090012
            public const int common_google_play_services_network_error_title = 2131296274;
            
            // aapt resource value: 0x7f090005
            public const int common_google_play_services_notification_ticker = 2131296261;
            
            // aapt resource value: 0x7f09001e
            public const int common_google_play_services_restricted_profile_text = 2131296286;
            
            // aapt resource value: 0x7f09001d
            public const int common_google_play_services_restricted_profile_title = 2131296285;
            
            // aapt resource value: 0x7f09001c
            public const int common_google_play_services_sign_in_failed_text = 2131296284;
            
            // aapt resource value: 0x7f09001b
            public const int common_google_play_services_sign_in_failed_title = 2131296283;
            
            // aapt resource value: 0x7f090004
            public const int common_google_play_services_unknown_issue = 2131296260;
            
            // aapt resource value: 0x7f090017
            public const int common_google_play_services_unsupported_text = 2131296279;
            
            // aapt resource value: 0x7f090016
            public const int common_google_play_services_unsupported_title = 2131296278;
            
            // aapt resource value: 0x7f090018
            public const int common_google_play_services_update_button = 2131296280;
            
            // aapt resource value: 0x7f09000e
            public const int common_google_play_services_update_text = 2131296270;
            
            // aapt resource value: 0x7f09000d
            public const int common_google_play_services_update_title = 2131296269;
            
            // aapt resource value: 0x7f090011
            public const int common_google_play_services_updating_text = 2131296273;
            
            // aapt resource value: 0x7f090010
            public const int common_google_play_services_updating_title = 2131296272;
            
            // aapt resource value: 0x7f09000f
            public const int common_google_play_services_wear_update_text = 2131296271;
            
            // aapt resource value: 0x7f090019
            public const int common_open_on_phone = 2131296281;
            
            // aapt resource value: 0x7f09001f
            public const int common_signin_button_text = 2131296287;
            
            // aapt resource value: 0x7f090020
            public const int common_signin_button_text_long = 2131296288;
            
            // aapt resource value: 0x7f090026
            public const int create_calendar_message = 2131296294;
            
            // aapt resource value: 0x7f090025
            public const int create_calendar_title = 2131296293;
            
            // aapt resource value: 0x7f090024
            public const int decline = 2131296292;
            
            // aapt resource value: 0x7f09004d
            public const int library_name = 2131296333;
            
            // aapt resource value: 0x7f090027
            public const int mr_button_content_description = 2131296295;
            
            // aapt resource value: 0x7f090028
            public const int mr_chooser_searching = 2131296296;
            
            // aapt resource value: 0x7f090029
            public const int mr_chooser_title = 2131296297;
            
            // aapt resource value: 0x7f09002a
            public const int mr_controller_casting_screen = 2131296298;
            
            // aapt resource value: 0x7f09002b
            public const int mr_controller_close_description = 2131296299;
            
            // aapt resource value: 0x7f09002c
            public const int mr_controller_collapse_group = 2131296300;
            
            // aapt resource value: 0x7f09002d
            public const int mr_controller_disconnect = 2131296301;
            
            // aapt resource value: 0x7f09002e
            public const int mr_controller_expand_group = 2131296302;
            
            // aapt resource value: 0x7f09002f
            public const int mr_controller_no_info_available = 2131296303;
            
            // aapt resource value: 0x7f090030
            public const int mr_controller_no_media_selected = 2131296304;
            
            // aapt resource value: 0x7f090031
            public const int mr_controller_pause = 2131296305;
            
            // aapt resource value: 0x7f090032
            public const int mr_controller_play = 2131296306;
            
            // aapt resource value: 0x7f090033
            public const int mr_controller_stop = 2131296307;
            
            // aapt resource value: 0x7f090034
            public const int mr_system_route_name = 2131296308;
            
            // aapt resource value: 0x7f090035
            public const int mr_user_route_category_name = 2131296309;
            
            // aapt resource value: 0x7f090001
            public const int place_autocomplete_clear_button = 2131296257;
            
            // aapt resource value: 0x7f090000
            public const int place_autocomplete_search_hint = 2131296256;
            
            // aapt resource value: 0x7f090049
            public const int status_bar_notification_info_overflow = 2131296329;
            
            // aapt resource value: 0x7f090022
            public const int store_picture_message = 2131296290;
            
            // aapt resource value: 0x7f090021
            public const int store_picture_title = 2131296289;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
    }
}
#pragma warning restore 1591
