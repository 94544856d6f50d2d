#pragma warning disable 1591

namespace keydepositor {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::iTextSharpLGPLMonoForAndroid.Resource.String.library_name = global::keydepositor.Resource.String.library_name;
            global::M2Mqtt.Droid.Resource.String.ApplicationName = global::keydepositor.Resource.String.ApplicationName;
            global::M2Mqtt.Droid.Resource.String.Hello = global::keydepositor.Resource.String.Hello;
            global::Dratara.Ma.Core.Preferences.Resource.String.library_name = global::keydepositor.Resource.String.library_name;
            global::XamiTextSharpLGPL.Droid.Resource.String.library_name = global::keydepositor.Resource.String.library_name;
        }
        
        public class Array {
            
            public const int PrefCabinetLockPolarArray = 2131230724;
            
            public const int PrefCabinetLockPolarArrayValue = 2131230725;
            
            public const int PrefCabinetLockTimeArray = 2131230722;
            
            public const int PrefCabinetLockTimeArrayValue = 2131230723;
            
            public const int PrefTextLoginColorArray = 2131230720;
            
            public const int PrefTextLoginColorArrayValue = 2131230721;
            
            public const int contextServicemenu = 2131230730;
            
            public const int contextmenu = 2131230729;
            
            public const int contextmenu2 = 2131230727;
            
            public const int contextmenu3 = 2131230728;
            
            public const int contextmenuServiceCabinet = 2131230726;
            
            static Array() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Array() {
            }
            public const int RightsMenu = 2139000000;
            
            public const int cabinet_service_context_menu = 2139000001;
            
            public const int listContextMenu = 2139000002;
            
            public const int menu1 = 2139000003;
            
            public const int menu_array = 2139000004;
            
            public const int popup_menu = 2139000005;
            
            public const int serviceslotlist = 2139000006;
        }
        
        public class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Color {
            
            public const int AliceBlue = 2131296307;
            
            public const int AntiqueWhite = 2131296297;
            
            public const int Aqua = 2131296387;
            
            public const int Aquamarine = 2131296360;
            
            public const int Azure = 2131296305;
            
            public const int Beige = 2131296302;
            
            public const int Bisque = 2131296276;
            
            public const int Black = 2131296402;
            
            public const int BlanchedAlmond = 2131296274;
            
            public const int Blue = 2131296398;
            
            public const int BlueViolet = 2131296353;
            
            public const int Brown = 2131296341;
            
            public const int BurlyWood = 2131296315;
            
            public const int CadetBlue = 2131296371;
            
            public const int Chartreuse = 2131296361;
            
            public const int Chocolate = 2131296325;
            
            public const int Coral = 2131296286;
            
            public const int CornflowerBlue = 2131296370;
            
            public const int Cornsilk = 2131296270;
            
            public const int Crimson = 2131296318;
            
            public const int Cyan = 2131296388;
            
            public const int DarkBlue = 2131296400;
            
            public const int DarkCyan = 2131296394;
            
            public const int DarkGoldenrod = 2131296333;
            
            public const int DarkGray = 2131296340;
            
            public const int DarkGreen = 2131296397;
            
            public const int DarkKhaki = 2131296330;
            
            public const int DarkMagenta = 2131296351;
            
            public const int DarkOliveGreen = 2131296372;
            
            public const int DarkOrange = 2131296285;
            
            public const int DarkOrchid = 2131296344;
            
            public const int DarkRed = 2131296352;
            
            public const int DarkSalmon = 2131296312;
            
            public const int DarkSeaGreen = 2131296349;
            
            public const int DarkSlateBlue = 2131296375;
            
            public const int DarkSlateGray = 2131296381;
            
            public const int DarkTurquoise = 2131296392;
            
            public const int DarkViolet = 2131296346;
            
            public const int DeepPink = 2131296290;
            
            public const int DeepSkyBlue = 2131296393;
            
            public const int DimGray = 2131296368;
            
            public const int DodgerBlue = 2131296385;
            
            public const int FireBrick = 2131296334;
            
            public const int FloralWhite = 2131296268;
            
            public const int ForestGreen = 2131296383;
            
            public const int Fuchsia = 2131296291;
            
            public const int Gainsboro = 2131296317;
            
            public const int GhostWhite = 2131296299;
            
            public const int Gold = 2131296280;
            
            public const int Goldenrod = 2131296320;
            
            public const int Gray = 2131296356;
            
            public const int Green = 2131296396;
            
            public const int GreenYellow = 2131296338;
            
            public const int Honeydew = 2131296306;
            
            public const int HotPink = 2131296287;
            
            public const int IndianRed = 2131296327;
            
            public const int Indigo = 2131296373;
            
            public const int Ivory = 2131296263;
            
            public const int IvoryTransparent = 2131296264;
            
            public const int Khaki = 2131296308;
            
            public const int Lavender = 2131296313;
            
            public const int LavenderBlush = 2131296272;
            
            public const int LawnGreen = 2131296362;
            
            public const int LemonChiffon = 2131296269;
            
            public const int LightBlue = 2131296339;
            
            public const int LightCoral = 2131296309;
            
            public const int LightCyan = 2131296314;
            
            public const int LightGoldenrodYellow = 2131296295;
            
            public const int LightGreen = 2131296348;
            
            public const int LightGrey = 2131296323;
            
            public const int LightPink = 2131296282;
            
            public const int LightSalmon = 2131296284;
            
            public const int LightSeaGreen = 2131296384;
            
            public const int LightSkyBlue = 2131296354;
            
            public const int LightSlateGray = 2131296364;
            
            public const int LightSteelBlue = 2131296336;
            
            public const int LightYellow = 2131296265;
            
            public const int Lime = 2131296390;
            
            public const int LimeGreen = 2131296380;
            
            public const int Linen = 2131296296;
            
            public const int ListSelected = 2131296257;
            
            public const int Magenta = 2131296292;
            
            public const int Maroon = 2131296359;
            
            public const int MediumAquamarine = 2131296369;
            
            public const int MediumBlue = 2131296399;
            
            public const int MediumOrchid = 2131296332;
            
            public const int MediumPurple = 2131296347;
            
            public const int MediumSeaGreen = 2131296379;
            
            public const int MediumSlateBlue = 2131296363;
            
            public const int MediumSpringGreen = 2131296391;
            
            public const int MediumTurquoise = 2131296374;
            
            public const int MediumVioletRed = 2131296328;
            
            public const int MidnightBlue = 2131296386;
            
            public const int MintCream = 2131296300;
            
            public const int MistyRose = 2131296275;
            
            public const int Moccasin = 2131296277;
            
            public const int NavajoWhite = 2131296278;
            
            public const int Navy = 2131296401;
            
            public const int OldLace = 2131296294;
            
            public const int Olive = 2131296357;
            
            public const int OliveDrab = 2131296366;
            
            public const int Orange = 2131296283;
            
            public const int OrangeRed = 2131296289;
            
            public const int Orchid = 2131296321;
            
            public const int PaleGoldenrod = 2131296310;
            
            public const int PaleGreen = 2131296345;
            
            public const int PaleTurquoise = 2131296337;
            
            public const int PaleVioletRed = 2131296319;
            
            public const int PapayaWhip = 2131296273;
            
            public const int PeachPuff = 2131296279;
            
            public const int Peru = 2131296326;
            
            public const int Pink = 2131296281;
            
            public const int Plum = 2131296316;
            
            public const int PowderBlue = 2131296335;
            
            public const int Purple = 2131296358;
            
            public const int Red = 2131296293;
            
            public const int RosyBrown = 2131296331;
            
            public const int RoyalBlue = 2131296377;
            
            public const int SaddleBrown = 2131296350;
            
            public const int Salmon = 2131296298;
            
            public const int SandyBrown = 2131296304;
            
            public const int SeaGreen = 2131296382;
            
            public const int Seashell = 2131296271;
            
            public const int Sienna = 2131296342;
            
            public const int Silver = 2131296329;
            
            public const int SkyBlue = 2131296355;
            
            public const int SlateBlue = 2131296367;
            
            public const int SlateGray = 2131296365;
            
            public const int Snow = 2131296267;
            
            public const int SpringGreen = 2131296389;
            
            public const int SteelBlue = 2131296376;
            
            public const int Tan = 2131296324;
            
            public const int Teal = 2131296395;
            
            public const int TextDark = 2131296259;
            
            public const int TextLight = 2131296258;
            
            public const int TextOrange = 2131296260;
            
            public const int Thistle = 2131296322;
            
            public const int ToastWarning = 2131296256;
            
            public const int Tomato = 2131296288;
            
            public const int Transparent = 2131296261;
            
            public const int Turquoise = 2131296378;
            
            public const int Violet = 2131296311;
            
            public const int Wheat = 2131296303;
            
            public const int White = 2131296262;
            
            public const int WhiteSmoke = 2131296301;
            
            public const int Yellow = 2131296266;
            
            public const int YellowGreen = 2131296343;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
            public const int DarkGrey = 2139000007;
            
            public const int rmblue = 2139000008;
        }
        
        public class Drawable {
            
            public const int access_rule = 2130837504;
            
            public const int alarm = 2130837505;
            
            public const int alarmOrange = 2130837506;
            
            public const int alarmRed = 2130837507;
            
            public const int background_button = 2130837508;
            
            public const int button_fonce = 2130837509;
            
            public const int button_normal = 2130837510;
            
            public const int cell_clicked_img = 2130837511;
            
            public const int cell_normal_img = 2130837512;
            
            public const int configuration = 2130837513;
            
            public const int credential = 2130837514;
            
            public const int deposit_close = 2130837515;
            
            public const int deposit_close48 = 2130837516;
            
            public const int deposit_open = 2130837517;
            
            public const int deposit_open128 = 2130837518;
            
            public const int deposit_open48 = 2130837519;
            
            public const int @event = 2130837520;
            
            public const int events = 2130837521;
            
            public const int factor = 2130837522;
            
            public const int fakeicon = 2130837523;
            
            public const int file = 2130837524;
            
            public const int folder = 2130837525;
            
            public const int getkey = 2130837526;
            
            public const int getkeylock = 2130837527;
            
            public const int getkeyOff = 2130837528;
            
            public const int getkeyOff128 = 2130837529;
            
            public const int getkeyOn = 2130837530;
            
            public const int getkeyOn128 = 2130837531;
            
            public const int group0 = 2130837532;
            
            public const int group1 = 2130837533;
            
            public const int group2 = 2130837534;
            
            public const int group3 = 2130837535;
            
            public const int group4 = 2130837536;
            
            public const int group5 = 2130837537;
            
            public const int group6 = 2130837538;
            
            public const int group7 = 2130837539;
            
            public const int group8 = 2130837540;
            
            public const int group9 = 2130837541;
            
            public const int help = 2130837542;
            
            public const int helpD = 2130837543;
            
            public const int helpO = 2130837544;
            
            public const int helps = 2130837545;
            
            public const int Icon = 2130837546;
            
            public const int identification = 2130837547;
            
            public const int key = 2130837548;
            
            public const int keyfob = 2130837549;
            
            public const int list_item_selector = 2130837550;
            
            public const int logo = 2130837551;
            
            public const int logout = 2130837552;
            
            public const int main_background = 2130837553;
            
            public const int photo = 2130837554;
            
            public const int report = 2130837555;
            
            public const int report_box = 2130837556;
            
            public const int report_key = 2130837557;
            
            public const int report_user = 2130837558;
            
            public const int reservation = 2130837559;
            
            public const int reservation_128 = 2130837560;
            
            public const int reservation_add = 2130837561;
            
            public const int returnkey = 2130837562;
            
            public const int rights = 2130837563;
            
            public const int schedule = 2130837564;
            
            public const int scrubber_control_normal_holo = 2130837565;
            
            public const int settings = 2130837566;
            
            public const int splash = 2130837567;
            
            public const int status = 2130837568;
            
            public const int status_128 = 2130837569;
            
            public const int status_64 = 2130837570;
            
            public const int thumb_image = 2130837571;
            
            public const int tutorial_get = 2130837572;
            
            public const int tutorial_get_pl = 2130837573;
            
            public const int tutorial_login = 2130837574;
            
            public const int tutorial_login_pl = 2130837575;
            
            public const int tutorial_main = 2130837576;
            
            public const int tutorial_main_f = 2130837577;
            
            public const int tutorial_main_fidEN = 2130837578;
            
            public const int tutorial_main_fidPL = 2130837579;
            
            public const int tutorial_main_fPL = 2130837580;
            
            public const int tutorial_mainPL = 2130837581;
            
            public const int user = 2130837582;
            
            public const int usersgroup = 2130837583;
            
            public const int v842 = 2130837584;
            
            public const int v843 = 2130837585;
            
            public const int v844 = 2130837586;
            
            public const int v846 = 2130837587;
            
            public const int view_background = 2130837588;
            
            public const int wallpaper03 = 2130837589;
            
            public const int wid = 2130837590;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
            public const int NoImage = 2139000009;
            
            public const int SnackBarShape = 2139000010;
            
            public const int ToastDisplayRed = 2139000011;
            
            public const int YesImage = 2139000012;
            
            public const int bg_zuul = 2139000013;
            
            public const int custom_toast_background = 2139000014;
            
            public const int custom_toast_bg = 2139000015;
            
            public const int greentoast = 2139000016;
            
            public const int ic_portrait_closed = 2139000017;
            
            public const int ic_portrait_open = 2139000018;
            
            public const int roundtoast = 2139000019;
            
            public const int sym_blue_toast = 2139000020;
            
            public const int toast = 2139000021;
            
            public const int toastBackground = 2139000022;
            
            public const int toastErrorFrame = 2139000023;
            
            public const int toast_background = 2139000024;
            
            public const int toast_bg = 2139000025;
            
            public const int toast_custom_background = 2139000026;
            
            public const int toast_print = 2139000027;
            
            public const int toastradiuswarning = 2139000028;
        }
        
        public class Id {
            
            public const int AccessDoorKeyFobList = 2131492881;
            
            public const int AccessDoorKeyFobListMainAdd = 2131493250;
            
            public const int AccessDoorKeyFobListPopupEdit = 2131493251;
            
            public const int AccessDoorKeyFobListPopupRemove = 2131493252;
            
            public const int AccessRuleEditNegative = 2131492886;
            
            public const int AccessRuleEditPositive = 2131492887;
            
            public const int AccessRuleIdEditText = 2131492882;
            
            public const int AccessRuleLocationSpinner = 2131492884;
            
            public const int AccessRuleNameEditText = 2131492883;
            
            public const int AccessRuleSchedulelSpinner = 2131492885;
            
            public const int AccessRulesList = 2131492888;
            
            public const int AdminNameEditText = 2131493236;
            
            public const int AdminPinEditText = 2131493237;
            
            public const int AllKeysStatusimage = 2131493074;
            
            public const int AnyModeCheckBox = 2131493245;
            
            public const int Applog = 2131493299;
            
            public const int BHPBoxModeCheckBox = 2131493240;
            
            public const int BoxEditSpinner = 2131492911;
            
            public const int BoxIdEditText = 2131492909;
            
            public const int BoxNameEditText = 2131492914;
            
            public const int BoxNamePrefixEditText = 2131492915;
            
            public const int BoxNumberStartEditText = 2131492916;
            
            public const int BoxesEdit = 2131492903;
            
            public const int ButtonNegative = 2131492927;
            
            public const int ButtonPositive = 2131492928;
            
            public const int ButtonReleaseAll = 2131492990;
            
            public const int ButtonReturnOther = 2131493135;
            
            public const int CabinetList = 2131493186;
            
            public const int Cabinetlist = 2131493298;
            
            public const int CheckBoxComment1 = 2131492921;
            
            public const int CheckBoxComment2 = 2131492923;
            
            public const int CheckBoxComment3 = 2131492925;
            
            public const int CheckBoxZone = 2131492869;
            
            public const int CheckUpdate = 2131493273;
            
            public const int ChooseBitmap = 2131493268;
            
            public const int CommentEditText = 2131492926;
            
            public const int ConfigView = 2131493063;
            
            public const int ConfigViewText = 2131493064;
            
            public const int ConfigureSlots = 2131493294;
            
            public const int ConfirmEv = 2131493303;
            
            public const int ConfirmedFilter = 2131492892;
            
            public const int CredentialBoxEditText = 2131493235;
            
            public const int CredentialBoxSize = 2131492910;
            
            public const int CredentialEditNegative = 2131492912;
            
            public const int CredentialEditPositive = 2131492913;
            
            public const int CredentialExternalAllow = 2131492941;
            
            public const int CredentialFactorsEditText = 2131492935;
            
            public const int CredentialIdEditText = 2131492933;
            
            public const int CredentialList = 2131492937;
            
            public const int CredentialListMainAdd = 2131493256;
            
            public const int CredentialListMainAddWithBox = 2131493257;
            
            public const int CredentialListPopupEdit = 2131493259;
            
            public const int CredentialListPopupRemove = 2131493260;
            
            public const int CredentialMail2 = 2131493233;
            
            public const int CredentialNameEditText = 2131492934;
            
            public const int CredentialRightEditText = 2131492936;
            
            public const int DBReport = 2131493126;
            
            public const int DeviceDetect = 2131493269;
            
            public const int DialogButtonNegative = 2131493174;
            
            public const int DialogButtonPositive = 2131493175;
            
            public const int DialogKeyFobValnerioIDSpinner = 2131492880;
            
            public const int DialogList = 2131492872;
            
            public const int DialogListButtonPositive = 2131493035;
            
            public const int DialogReservationLock = 2131493133;
            
            public const int DialogScheduleSpinner = 2131493109;
            
            public const int EPSOlog = 2131493301;
            
            public const int EventListMenuDelAll = 2131493261;
            
            public const int EventListMenuDelOld = 2131493262;
            
            public const int EventsBoxReport = 2131493119;
            
            public const int EventsKeyReport = 2131492957;
            
            public const int EventsKeyReservation = 2131492961;
            
            public const int EventsKeyStatus = 2131492959;
            
            public const int EventsUserReport = 2131493118;
            
            public const int ExportEvent = 2131493306;
            
            public const int ExportSett = 2131493276;
            
            public const int FactorAddNegative = 2131492904;
            
            public const int FactorAddPositive = 2131492905;
            
            public const int FactorIdEditText = 2131492971;
            
            public const int FactorList = 2131492978;
            
            public const int FactorListMainAddCard = 2131493264;
            
            public const int FactorListMainAddPin = 2131493265;
            
            public const int FactorListPopupEdit = 2131493266;
            
            public const int FactorListPopupRemove = 2131493267;
            
            public const int FactorNameEditText = 2131492972;
            
            public const int FactorOneUse = 2131492975;
            
            public const int FactorTypeEditText = 2131492976;
            
            public const int FactorValueCardEditText = 2131492973;
            
            public const int FactorValueEditText = 2131492977;
            
            public const int FactorValuePinEditText = 2131492974;
            
            public const int FixedModeCheckBox = 2131493246;
            
            public const int FobGroupSpinner = 2131492877;
            
            public const int GKPINtext = 2131492995;
            
            public const int GKb = 2131493012;
            
            public const int GKbutton0 = 2131493006;
            
            public const int GKbutton1 = 2131492996;
            
            public const int GKbutton2 = 2131492997;
            
            public const int GKbutton3 = 2131492998;
            
            public const int GKbutton4 = 2131492999;
            
            public const int GKbutton5 = 2131493000;
            
            public const int GKbutton6 = 2131493001;
            
            public const int GKbutton7 = 2131493002;
            
            public const int GKbutton8 = 2131493003;
            
            public const int GKbutton9 = 2131493004;
            
            public const int GKbuttonBack = 2131493009;
            
            public const int GKbuttonCancel = 2131493008;
            
            public const int GKbuttonH = 2131493007;
            
            public const int GKbuttonOK = 2131493010;
            
            public const int GKbuttonS = 2131493005;
            
            public const int GeneralDialogInfoBackground = 2131492987;
            
            public const int GeneralDialogMessage = 2131492983;
            
            public const int GeneralDialogNegative = 2131492984;
            
            public const int GeneralDialogPositive = 2131492985;
            
            public const int GeneralDialogScrollDialog = 2131492988;
            
            public const int GetKeyAcc = 2131492992;
            
            public const int GetKeyAccPin = 2131492993;
            
            public const int GetKeyAccText = 2131493011;
            
            public const int GetKeyPositive = 2131492989;
            
            public const int GetKeyTut = 2131492929;
            
            public const int GetKeyTutImage = 2131492930;
            
            public const int GroupIdEdit = 2131492901;
            
            public const int GroupNameEdit = 2131492902;
            
            public const int ImportEvent = 2131493305;
            
            public const int ImportSett = 2131493277;
            
            public const int ImportUsers = 2131493275;
            
            public const int InstallUpdate = 2131493274;
            
            public const int InstantBoxModeCheckBox = 2131493243;
            
            public const int InstantPin1 = 2131493014;
            
            public const int InstantPin2 = 2131493015;
            
            public const int KeyFobAccompaniment = 2131492873;
            
            public const int KeyFobAddNegative = 2131492878;
            
            public const int KeyFobAddPositive = 2131492879;
            
            public const int KeyFobAuthMode = 2131492874;
            
            public const int KeyFobCommentEditText = 2131492868;
            
            public const int KeyFobExternalAuth = 2131492875;
            
            public const int KeyFobHourCheck = 2131492870;
            
            public const int KeyFobIdEditText = 2131492865;
            
            public const int KeyFobNameEditText = 2131492866;
            
            public const int KeyFobValueEditText = 2131492867;
            
            public const int KeyFromEditText = 2131493025;
            
            public const int KeyNegative = 2131492969;
            
            public const int KeyPositive = 2131492970;
            
            public const int KeySpinner = 2131493024;
            
            public const int KeyStatusReservationEditText = 2131493028;
            
            public const int KeyStatusSpinner = 2131493023;
            
            public const int KeyStatusStatusEditText = 2131493027;
            
            public const int KeyToEditText = 2131493026;
            
            public const int Lay1 = 2131492950;
            
            public const int Lay2 = 2131492951;
            
            public const int LayFri = 2131493164;
            
            public const int LayIdentification = 2131493106;
            
            public const int LayIdentificationText = 2131493107;
            
            public const int LayMon = 2131493152;
            
            public const int LaySat = 2131493167;
            
            public const int LaySpecific = 2131492871;
            
            public const int LaySun = 2131493170;
            
            public const int LayThu = 2131493161;
            
            public const int LayTue = 2131493155;
            
            public const int LayWed = 2131493158;
            
            public const int LinearLayoutAlarmBckg = 2131492896;
            
            public const int LinearLayoutSlotBckg = 2131492906;
            
            public const int ListView = 2131492895;
            
            public const int MQTTlog = 2131493302;
            
            public const int MQTTreconnect2 = 2131493296;
            
            public const int MovementTest = 2131493293;
            
            public const int Negative = 2131493110;
            
            public const int Office = 2131493122;
            
            public const int OfficeImage = 2131493123;
            
            public const int PINtext = 2131493056;
            
            public const int PaczkomatModeCheckBox = 2131493244;
            
            public const int PinEditText = 2131493113;
            
            public const int PinNegative = 2131493016;
            
            public const int PinPositive = 2131493017;
            
            public const int PoolBoxModeCheckBox = 2131493238;
            
            public const int PoolBoxModeNegativeCheckBox = 2131493239;
            
            public const int Positive = 2131493111;
            
            public const int PostBoxModeCheckBox = 2131493241;
            
            public const int PrealarmView = 2131493060;
            
            public const int PrefOfficeModeSchedule = 2131493270;
            
            public const int RKDGeneralPurpose = 2131493249;
            
            public const int RKDnoDoor = 2131493248;
            
            public const int RKDshutter = 2131493247;
            
            public const int RMNegative = 2131493115;
            
            public const int RMPositive = 2131493116;
            
            public const int RPMail2 = 2131493114;
            
            public const int RemoteView = 2131493066;
            
            public const int RemoteViewText = 2131493067;
            
            public const int ReplaceSlot = 2131493272;
            
            public const int ReportMainChoose = 2131493279;
            
            public const int ReportPdfChoose = 2131493263;
            
            public const int ReservationFobSpinner = 2131493130;
            
            public const int ReservationFromdEditText = 2131493131;
            
            public const int ReservationList = 2131493128;
            
            public const int ReservationToNameEditText = 2131493132;
            
            public const int ReturnKeyLay = 2131492931;
            
            public const int RightAccessRulesEditText = 2131493143;
            
            public const int RightAddNegative = 2131493144;
            
            public const int RightAddPositive = 2131493145;
            
            public const int RightFunctionEventLogCheckBox = 2131493140;
            
            public const int RightFunctionKeyStatusCheckBox = 2131493141;
            
            public const int RightFunctionMasterCheckBox = 2131493138;
            
            public const int RightFunctionReservationCheckBox = 2131493142;
            
            public const int RightFunctionSettingsCheckBox = 2131493139;
            
            public const int RightIdEditText = 2131493136;
            
            public const int RightList = 2131493146;
            
            public const int RightListMainAdd = 2131493280;
            
            public const int RightListPopupEdit = 2131493281;
            
            public const int RightListPopupRemove = 2131493282;
            
            public const int RightNameEditText = 2131493137;
            
            public const int RservationListMainAdd = 2131493283;
            
            public const int RuleListMainAdd = 2131493284;
            
            public const int RuleListPopupEdit = 2131493285;
            
            public const int RuleListPopupRemove = 2131493286;
            
            public const int ScheduleAddNegative = 2131493150;
            
            public const int ScheduleAddPositive = 2131493151;
            
            public const int ScheduleAddRange = 2131493149;
            
            public const int ScheduleIdEditText = 2131493147;
            
            public const int ScheduleList = 2131493173;
            
            public const int ScheduleListMainAdd = 2131493287;
            
            public const int ScheduleListPopupEdit = 2131493288;
            
            public const int ScheduleListPopupRemove = 2131493289;
            
            public const int ScheduleNameEditText = 2131493148;
            
            public const int ScheduleVal1 = 2131493183;
            
            public const int ScheduleVal2 = 2131493184;
            
            public const int ScheduleValFri1 = 2131493165;
            
            public const int ScheduleValFri2 = 2131493166;
            
            public const int ScheduleValMon1 = 2131493153;
            
            public const int ScheduleValMon2 = 2131493154;
            
            public const int ScheduleValSat1 = 2131493168;
            
            public const int ScheduleValSat2 = 2131493169;
            
            public const int ScheduleValSun1 = 2131493171;
            
            public const int ScheduleValSun2 = 2131493172;
            
            public const int ScheduleValThu1 = 2131493162;
            
            public const int ScheduleValThu2 = 2131493163;
            
            public const int ScheduleValTue1 = 2131493156;
            
            public const int ScheduleValTue2 = 2131493157;
            
            public const int ScheduleValWed1 = 2131493159;
            
            public const int ScheduleValWed2 = 2131493160;
            
            public const int SelfTest = 2131493300;
            
            public const int SelfTestMemo = 2131493185;
            
            public const int ServiceLogtextView = 2131493197;
            
            public const int ServiceMQTT = 2131493295;
            
            public const int ServiceSettings = 2131493297;
            
            public const int SettingsActivityshowFiles = 2131493310;
            
            public const int SettingsActivityshowmd70settings = 2131493309;
            
            public const int SlotConfig = 2131493271;
            
            public const int SlotControlBlue = 2131493216;
            
            public const int SlotControlClose = 2131493219;
            
            public const int SlotControlGreen = 2131493215;
            
            public const int SlotControlOpen = 2131493218;
            
            public const int SlotControlOrange = 2131493217;
            
            public const int SlotControlPositive = 2131493220;
            
            public const int SlotControlRed = 2131493214;
            
            public const int SlotList = 2131493196;
            
            public const int SpinnerColum = 2131493222;
            
            public const int SpinnerRow = 2131493221;
            
            public const int StatReport = 2131493127;
            
            public const int Statistic = 2131493292;
            
            public const int StatusReport = 2131493291;
            
            public const int TAbutton0 = 2131493047;
            
            public const int TAbutton1 = 2131493037;
            
            public const int TAbutton2 = 2131493038;
            
            public const int TAbutton3 = 2131493039;
            
            public const int TAbutton4 = 2131493040;
            
            public const int TAbutton5 = 2131493041;
            
            public const int TAbutton6 = 2131493042;
            
            public const int TAbutton7 = 2131493043;
            
            public const int TAbutton8 = 2131493044;
            
            public const int TAbutton9 = 2131493045;
            
            public const int TAbuttonBack = 2131493058;
            
            public const int TAbuttonCancel = 2131493057;
            
            public const int TAbuttonH = 2131493048;
            
            public const int TAbuttonOK = 2131493059;
            
            public const int TAbuttonS = 2131493046;
            
            public const int TAbuttonq = 2131493055;
            
            public const int Test = 2131493290;
            
            public const int TextId = 2131492907;
            
            public const int TextRange = 2131493134;
            
            public const int TextType = 2131492898;
            
            public const int TextValue = 2131492900;
            
            public const int TextViewState = 2131493224;
            
            public const int Textadditional = 2131492899;
            
            public const int Textdate = 2131492897;
            
            public const int ToolBoxModeCheckBox = 2131493242;
            
            public const int UGroupAddNegative = 2131493230;
            
            public const int UGroupAddPositive = 2131493231;
            
            public const int UGroupIdEditText = 2131493227;
            
            public const int UGroupNameEditText = 2131493228;
            
            public const int UGroupRightsEditText = 2131493229;
            
            public const int UpdateEventFormat = 2131493304;
            
            public const int UserCredentialEditText = 2131493031;
            
            public const int UserEditNegative = 2131493033;
            
            public const int UserEditPositive = 2131493034;
            
            public const int UserFastGetCheckBox = 2131492939;
            
            public const int UserFobLimitEditText = 2131492938;
            
            public const int UserGroupEditText = 2131493032;
            
            public const int UserGroupList = 2131493232;
            
            public const int UserGroupListMainAdd = 2131493317;
            
            public const int UserGroupListPopupEdit = 2131493318;
            
            public const int UserGroupListPopupRemove = 2131493319;
            
            public const int UserIdEditText = 2131493029;
            
            public const int UserList = 2131493226;
            
            public const int UserListMainAdd = 2131493320;
            
            public const int UserListPopup1 = 2131493321;
            
            public const int UserListPopup11 = 2131493253;
            
            public const int UserListPopup2 = 2131493322;
            
            public const int UserListPopup22 = 2131493254;
            
            public const int UserListPopup3 = 2131493323;
            
            public const int UserMailSpinner = 2131493018;
            
            public const int UserMaster = 2131492940;
            
            public const int UserNameEditText = 2131493030;
            
            public const int UserPostMan = 2131493234;
            
            public const int alarmimage = 2131493071;
            
            public const int backgroundimage = 2131493050;
            
            public const int boxmenu_renameall = 2131493255;
            
            public const int buttonBlue = 2131493191;
            
            public const int buttonClose = 2131493188;
            
            public const int buttonCommState = 2131493194;
            
            public const int buttonConfirmAll = 2131492894;
            
            public const int buttonFilter = 2131492893;
            
            public const int buttonGreen = 2131493190;
            
            public const int buttonOpen = 2131493187;
            
            public const int buttonOrange = 2131493192;
            
            public const int buttonRed = 2131493189;
            
            public const int buttonScan2 = 2131492942;
            
            public const int buttonState = 2131493193;
            
            public const int camera_preview = 2131492917;
            
            public const int checkBoxD1 = 2131493176;
            
            public const int checkBoxD2 = 2131493177;
            
            public const int checkBoxD3 = 2131493178;
            
            public const int checkBoxD4 = 2131493179;
            
            public const int checkBoxD5 = 2131493180;
            
            public const int checkBoxD6 = 2131493181;
            
            public const int checkBoxD7 = 2131493182;
            
            public const int clockDate = 2131493054;
            
            public const int clockTime = 2131493036;
            
            public const int dialogmessage = 2131492986;
            
            public const int editTextFrom = 2131492890;
            
            public const int editTextKV = 2131493198;
            
            public const int editTextTo = 2131492891;
            
            public const int eventimage = 2131493073;
            
            public const int factoryReset = 2131493278;
            
            public const int file_picker_image = 2131492981;
            
            public const int file_picker_text = 2131492982;
            
            public const int fobComment = 2131493019;
            
            public const int helps = 2131493124;
            
            public const int imageView1 = 2131492955;
            
            public const int imageView2 = 2131492960;
            
            public const int imageView3 = 2131493202;
            
            public const int imageView4 = 2131492908;
            
            public const int imageViewRese = 2131493103;
            
            public const int imageViewRoot = 2131493062;
            
            public const int imagecolor = 2131493021;
            
            public const int imageview = 2131492952;
            
            public const int inputSearch = 2131492991;
            
            public const int layAccessPointKeyFob = 2131493211;
            
            public const int layAccessRules = 2131493207;
            
            public const int layEvents = 2131493117;
            
            public const int layEventsAll = 2131492954;
            
            public const int layNumbers = 2131492994;
            
            public const int layReports = 2131493210;
            
            public const int laySettingsButton = 2131492944;
            
            public const int layboxgroupsett = 2131493209;
            
            public const int layboxsett = 2131493208;
            
            public const int laycanceldeposit = 2131493091;
            
            public const int laycanceldeposit2 = 2131493102;
            
            public const int laycanceldeposit3 = 2131493094;
            
            public const int laycolor = 2131493020;
            
            public const int laycredentialsett = 2131493120;
            
            public const int layfactorsett = 2131493204;
            
            public const int layfinishnow = 2131493099;
            
            public const int layfinishnowafterget = 2131493087;
            
            public const int laygeneralsettings = 2131493121;
            
            public const int laygetdeposit = 2131493082;
            
            public const int laygetkey = 2131493075;
            
            public const int layimg = 2131492953;
            
            public const int laykeyreslist = 2131493076;
            
            public const int laykeyreturn = 2131493108;
            
            public const int laykeystatus = 2131493104;
            
            public const int laylogout = 2131493105;
            
            public const int laymode2 = 2131493199;
            
            public const int laymode3 = 2131493200;
            
            public const int laymode4 = 2131493201;
            
            public const int layopendeposit = 2131493083;
            
            public const int layoutimage = 2131493049;
            
            public const int layreopen = 2131493098;
            
            public const int layreopenafterget = 2131493086;
            
            public const int layrights = 2131493205;
            
            public const int layscheduless = 2131493206;
            
            public const int laystoredeposit = 2131493093;
            
            public const int laystoredepositBHP = 2131493089;
            
            public const int lc1 = 2131492920;
            
            public const int lc2 = 2131492922;
            
            public const int lc3 = 2131492924;
            
            public const int linearLayout0 = 2131493051;
            
            public const int linearLayout1 = 2131492889;
            
            public const int linearLayout2 = 2131492943;
            
            public const int linearLayout3 = 2131492946;
            
            public const int linearLayout3a = 2131493077;
            
            public const int linearLayout4 = 2131492947;
            
            public const int linearLayout4afterget = 2131493085;
            
            public const int linearLayout4b = 2131493090;
            
            public const int linearLayout4b2 = 2131493101;
            
            public const int linearLayout5 = 2131492948;
            
            public const int linearLayoutDepos1 = 2131493081;
            
            public const int linearLayoutDepos2 = 2131493092;
            
            public const int linearLayoutDepos3storeconfirm = 2131493097;
            
            public const int linearLayoutDeposAfterGet = 2131493084;
            
            public const int linearLayoutDeposBHP = 2131493088;
            
            public const int linearLayoutDeposDialog = 2131493095;
            
            public const int linearLayoutWallpaper = 2131493053;
            
            public const int linearLayout_Wallpaper = 2131493052;
            
            public const int logo = 2131493223;
            
            public const int logoutButton2Text = 2131493100;
            
            public const int logoutimage = 2131493013;
            
            public const int mainmenu_settings = 2131493258;
            
            public const int officeimage = 2131493072;
            
            public const int pdfView = 2131493112;
            
            public const int radio1 = 2131492962;
            
            public const int radio2 = 2131492965;
            
            public const int radiotypeEmail = 2131492968;
            
            public const int radiotypeExcel = 2131492964;
            
            public const int radiotypeLocal = 2131492967;
            
            public const int radiotypePdf = 2131492963;
            
            public const int radiotypeUsb = 2131492966;
            
            public const int rootView = 2131493078;
            
            public const int rootViewTut = 2131493061;
            
            public const int seekBar = 2131493213;
            
            public const int selftestimage = 2131493080;
            
            public const int serviceimage = 2131493070;
            
            public const int settingsactivitymenu_about = 2131493311;
            
            public const int settingsactivitymenu_exportdb = 2131493314;
            
            public const int settingsactivitymenu_importdb = 2131493315;
            
            public const int settingsactivitymenu_license = 2131493312;
            
            public const int settingsactivitymenu_licenseApp = 2131493313;
            
            public const int settingsactivitymenu_remotesupport = 2131493316;
            
            public const int settingsactivitymenu_showlauncher = 2131493307;
            
            public const int settingsactivitymenu_systemsettings = 2131493308;
            
            public const int settingsimage = 2131492945;
            
            public const int snapButton = 2131492918;
            
            public const int storeDepositButtonID = 2131493068;
            
            public const int textView = 2131492956;
            
            public const int textView1 = 2131492864;
            
            public const int textView2 = 2131492949;
            
            public const int textView3 = 2131493203;
            
            public const int textView4 = 2131492958;
            
            public const int textViewAccessPointKeyFob = 2131493212;
            
            public const int textViewBoxName = 2131493079;
            
            public const int textViewDeposDialog = 2131493096;
            
            public const int textViewDialogKeyStatusKey = 2131493022;
            
            public const int textViewEventReportKeyReport = 2131493125;
            
            public const int textViewReservationFob = 2131493129;
            
            public const int textViewState = 2131493195;
            
            public const int textViewfid = 2131492919;
            
            public const int textViewsp = 2131492876;
            
            public const int textViewtotal = 2131493225;
            
            public const int textureView2 = 2131493069;
            
            public const int touchToResume = 2131492932;
            
            public const int touchToResumePrealarm = 2131493065;
            
            public const int userlistCredential = 2131492980;
            
            public const int userlistName = 2131492979;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
            public const int AnyCheckBox = 2139000029;
            
            public const int BlueButton5 = 2139000030;
            
            public const int BoxID = 2139000031;
            
            public const int BoxName = 2139000032;
            
            public const int ButtonAddRange = 2139000033;
            
            public const int ButtonFilter = 2139000034;
            
            public const int CREDENTIAL_EXTERNAL_ALLOW = 2139000035;
            
            public const int CloseButton2 = 2139000036;
            
            public const int CommState = 2139000037;
            
            public const int Discard = 2139000038;
            
            public const int EPSOprotolog = 2139000039;
            
            public const int EditTextFrom = 2139000040;
            
            public const int EditTextTo = 2139000041;
            
            public const int FixedCheckBox = 2139000042;
            
            public const int GreenButton4 = 2139000043;
            
            public const int Home = 2139000044;
            
            public const int KeyFobCheckBoxAccompaniment = 2139000045;
            
            public const int KeyFobCheckBoxAuthMode = 2139000046;
            
            public const int KeyFobCheckBoxExternalAuth = 2139000047;
            
            public const int KeyFobCheckBoxHour = 2139000048;
            
            public const int KeyFobCheckBoxZone = 2139000049;
            
            public const int KeyFobComment = 2139000050;
            
            public const int KeyFobIdEdit = 2139000051;
            
            public const int KeyFobIdSpinner = 2139000052;
            
            public const int KeyFobLaySpecific = 2139000053;
            
            public const int KeyFobList = 2139000054;
            
            public const int KeyFobNameEdit = 2139000055;
            
            public const int KeyFobSettingsButtonCancel = 2139000056;
            
            public const int KeyFobSettingsButtonOK = 2139000057;
            
            public const int KeyFobValue = 2139000058;
            
            public const int KeyGroupSpinner = 2139000059;
            
            public const int Led = 2139000060;
            
            public const int LinearLayoutReportBase = 2139000061;
            
            public const int LinearLayoutReportStatistic = 2139000062;
            
            public const int ListSetAdd = 2139000063;
            
            public const int LogText = 2139000064;
            
            public const int OpenButton1 = 2139000065;
            
            public const int OrangeButton6 = 2139000066;
            
            public const int RKDgeneralpurpose = 2139000067;
            
            public const int RKDnodoor = 2139000068;
            
            public const int RedButton3 = 2139000069;
            
            public const int RelativeLayout1 = 2139000070;
            
            public const int RightCheckAudit = 2139000071;
            
            public const int RightCheckMaster = 2139000072;
            
            public const int RightCheckResv = 2139000073;
            
            public const int RightCheckSett = 2139000074;
            
            public const int RightCheckStat = 2139000075;
            
            public const int RightSetChangeName = 2139000076;
            
            public const int RightSetReadOnlyId = 2139000077;
            
            public const int RightSetRules = 2139000078;
            
            public const int RightSetSchedule = 2139000079;
            
            public const int Save = 2139000080;
            
            public const int ScheduleIdEdit = 2139000081;
            
            public const int ScheduleNameEdit = 2139000082;
            
            public const int ScheduleSettingsButtonCancel = 2139000083;
            
            public const int ScheduleSettingsButtonOK = 2139000084;
            
            public const int StateButton7 = 2139000085;
            
            public const int USER_FAST_GETe = 2139000086;
            
            public const int USER_FOB_LIMITe = 2139000087;
            
            public const int USER_MASTER = 2139000088;
            
            public const int action_SelfTest = 2139000089;
            
            public const int action_Statistics = 2139000090;
            
            public const int action_about = 2139000091;
            
            public const int action_add = 2139000092;
            
            public const int action_license = 2139000093;
            
            public const int action_license_file = 2139000094;
            
            public const int action_sendhtmlServiceSlot = 2139000095;
            
            public const int action_serviceCabinet = 2139000096;
            
            public const int action_serviceSettings = 2139000097;
            
            public const int action_set_delete = 2139000098;
            
            public const int action_set_edit = 2139000099;
            
            public const int action_user_plus = 2139000100;
            
            public const int base_listView1 = 2139000101;
            
            public const int boxNameEdit = 2139000102;
            
            public const int box_edit = 2139000103;
            
            public const int btnCommand = 2139000104;
            
            public const int btnCommandNegative = 2139000105;
            
            public const int btnConfirmAll = 2139000106;
            
            public const int btnFilter = 2139000107;
            
            public const int btnUsersAdd = 2139000108;
            
            public const int btn_negative = 2139000109;
            
            public const int btn_positive = 2139000110;
            
            public const int btndialog1 = 2139000111;
            
            public const int btndialog2 = 2139000112;
            
            public const int button1 = 2139000113;
            
            public const int button2 = 2139000114;
            
            public const int buttonCancel = 2139000115;
            
            public const int buttonDELETE = 2139000116;
            
            public const int buttonDialogKeyReservationCancel = 2139000117;
            
            public const int buttonDialogKeyReservationOk = 2139000118;
            
            public const int buttonGeneralDialogNegative = 2139000119;
            
            public const int buttonGeneralDialogOk = 2139000120;
            
            public const int buttonNrr = 2139000121;
            
            public const int buttonOK = 2139000122;
            
            public const int buttonPasteNumber = 2139000123;
            
            public const int buttonPasteNumberCancel = 2139000124;
            
            public const int buttonResEditNegative = 2139000125;
            
            public const int buttonResEditOk = 2139000126;
            
            public const int button_cancel = 2139000127;
            
            public const int button_dialog_add_user_cancel = 2139000128;
            
            public const int button_dialog_add_user_ok = 2139000129;
            
            public const int button_save = 2139000130;
            
            public const int buttonr = 2139000131;
            
            public const int cancelButton = 2139000132;
            
            public const int cbLockLevel = 2139000133;
            
            public const int cb_factor_single_use = 2139000134;
            
            public const int checkBoxConfirmed = 2139000135;
            
            public const int checkBoxDialogKeyReservationLv2 = 2139000136;
            
            public const int checkboxIsUserMaster = 2139000137;
            
            public const int checkboxResEditPriveleged = 2139000138;
            
            public const int checkbox_accompaniment = 2139000139;
            
            public const int checkbox_authmode = 2139000140;
            
            public const int checkbox_externalauth = 2139000141;
            
            public const int checkbox_hour = 2139000142;
            
            public const int checkbox_zones = 2139000143;
            
            public const int confirmAllToUpload = 2139000144;
            
            public const int credential = 2139000145;
            
            public const int credential_box_size = 2139000146;
            
            public const int credential_box_spinner = 2139000147;
            
            public const int credential_id_edit = 2139000148;
            
            public const int credserialidnumber = 2139000149;
            
            public const int credthdialogbutton = 2139000150;
            
            public const int credthdialogbuttonCancel = 2139000151;
            
            public const int credthdialogfactorsnumber = 2139000152;
            
            public const int credthdialogrightsnumber = 2139000153;
            
            public const int credthdialoguser = 2139000154;
            
            public const int dialogListOkBtn = 2139000155;
            
            public const int dialog_add_user_comment = 2139000156;
            
            public const int dialog_add_user_lastname = 2139000157;
            
            public const int dialog_add_user_login = 2139000158;
            
            public const int dialog_add_user_name = 2139000159;
            
            public const int dialog_listview1 = 2139000160;
            
            public const int editRuleCancel = 2139000161;
            
            public const int editRuleID = 2139000162;
            
            public const int editRuleLocation = 2139000163;
            
            public const int editRuleName = 2139000164;
            
            public const int editRuleOK = 2139000165;
            
            public const int editRuleSchedule = 2139000166;
            
            public const int editTextDialogKeyReservationFrom = 2139000167;
            
            public const int editTextDialogKeyReservationTo = 2139000168;
            
            public const int editTextDialogKeyStatusKeyReservation = 2139000169;
            
            public const int editTextDialogKeyStatusStatusResult = 2139000170;
            
            public const int editTextResRangeFrom = 2139000171;
            
            public const int editTextResRangeTo = 2139000172;
            
            public const int edit_credential_size = 2139000173;
            
            public const int et_cred_id = 2139000174;
            
            public const int et_factor_add_value = 2139000175;
            
            public const int et_factor_id = 2139000176;
            
            public const int et_factor_name = 2139000177;
            
            public const int et_factor_type = 2139000178;
            
            public const int et_factor_value = 2139000179;
            
            public const int et_factors = 2139000180;
            
            public const int et_name = 2139000181;
            
            public const int et_right = 2139000182;
            
            public const int exportevent = 2139000183;
            
            public const int factor_edit = 2139000184;
            
            public const int factors = 2139000185;
            
            public const int factorsNameEdit = 2139000186;
            
            public const int fast_get = 2139000187;
            
            public const int flist = 2139000188;
            
            public const int generaldailogbutton = 2139000189;
            
            public const int group = 2139000190;
            
            public const int group_credentials_edit = 2139000191;
            
            public const int group_id_edit = 2139000192;
            
            public const int group_name_edit = 2139000193;
            
            public const int idEdit = 2139000194;
            
            public const int id_edit = 2139000195;
            
            public const int imageOfficeMode = 2139000196;
            
            public const int importevent = 2139000197;
            
            public const int keyvalueedit = 2139000198;
            
            public const int lay_specific_hour = 2139000199;
            
            public const int layoutAbout = 2139000200;
            
            public const int layoutAccessDoorKeyFobSettings = 2139000201;
            
            public const int layoutBoxGroupsPersonal = 2139000202;
            
            public const int layoutCBoxServicePersonal = 2139000203;
            
            public const int layoutCredentialUserSettings = 2139000204;
            
            public const int layoutFoctorySettings = 2139000205;
            
            public const int layoutGeneralSettings = 2139000206;
            
            public const int layoutOfficeMode = 2139000207;
            
            public const int layoutReport = 2139000208;
            
            public const int layoutRightAccessRuleSettings = 2139000209;
            
            public const int layoutScheduleSettings = 2139000210;
            
            public const int linearLayoutGeneralBackground = 2139000211;
            
            public const int linearLayoutGeneralDialogScrollDialog = 2139000212;
            
            public const int linearLayoutReportBox = 2139000213;
            
            public const int linearLayoutReportEvent = 2139000214;
            
            public const int linearLayoutReportUser = 2139000215;
            
            public const int linearLayoutteporKey = 2139000216;
            
            public const int list = 2139000217;
            
            public const int listView1 = 2139000218;
            
            public const int listViewUsers = 2139000219;
            
            public const int list_time = 2139000220;
            
            public const int lstView = 2139000221;
            
            public const int mAccessRulesId = 2139000222;
            
            public const int mAccessRulesName = 2139000223;
            
            public const int mAdd = 2139000224;
            
            public const int mButton = 2139000225;
            
            public const int mButtonAddRange = 2139000226;
            
            public const int mButtonNegative = 2139000227;
            
            public const int mEventsLog = 2139000228;
            
            public const int mKeyReport = 2139000229;
            
            public const int mKeyStatusContainer = 2139000230;
            
            public const int mLaySpecific = 2139000231;
            
            public const int mListDialogButton = 2139000232;
            
            public const int mListView = 2139000233;
            
            public const int mReservations = 2139000234;
            
            public const int mRightFunEvent = 2139000235;
            
            public const int mRightFunKeyStat = 2139000236;
            
            public const int mRightFunMaster = 2139000237;
            
            public const int mRightFunReservation = 2139000238;
            
            public const int mRightFunSett = 2139000239;
            
            public const int mRightId = 2139000240;
            
            public const int mRightName = 2139000241;
            
            public const int mRightRules = 2139000242;
            
            public const int mRightsListView = 2139000243;
            
            public const int mRuleLocation = 2139000244;
            
            public const int mRuleSchedule = 2139000245;
            
            public const int mScheduleId = 2139000246;
            
            public const int mScheduleName = 2139000247;
            
            public const int mUGroupIdEdit = 2139000248;
            
            public const int mUGroupNameEdit = 2139000249;
            
            public const int mUGroupRights = 2139000250;
            
            public const int mainslotconfig = 2139000251;
            
            public const int menu_Delete = 2139000252;
            
            public const int menu_DeleteCredential = 2139000253;
            
            public const int menu_DeleteFactor = 2139000254;
            
            public const int menu_Edit = 2139000255;
            
            public const int menu_EditCredential = 2139000256;
            
            public const int menu_EditFactor = 2139000257;
            
            public const int menu_addCredential = 2139000258;
            
            public const int menu_addcardFactor = 2139000259;
            
            public const int menu_addpinFactor = 2139000260;
            
            public const int menu_change = 2139000261;
            
            public const int menu_csv_prmaster = 2139000262;
            
            public const int menu_delete = 2139000263;
            
            public const int menu_detect = 2139000264;
            
            public const int menu_edit_local_slot = 2139000265;
            
            public const int menu_edit_localslots = 2139000266;
            
            public const int menu_exit = 2139000267;
            
            public const int menu_export_database = 2139000268;
            
            public const int menu_export_settings = 2139000269;
            
            public const int menu_factory_reset = 2139000270;
            
            public const int menu_file_explorer = 2139000271;
            
            public const int menu_file_open = 2139000272;
            
            public const int menu_import_database = 2139000273;
            
            public const int menu_import_settings = 2139000274;
            
            public const int menu_install_update = 2139000275;
            
            public const int menu_md70_settings = 2139000276;
            
            public const int menu_schedule = 2139000277;
            
            public const int menu_system_settings = 2139000278;
            
            public const int menu_teamviewer = 2139000279;
            
            public const int menu_update = 2139000280;
            
            public const int moveTest = 2139000281;
            
            public const int mqttmessagelog = 2139000282;
            
            public const int myListView = 2139000283;
            
            public const int nameEdit = 2139000284;
            
            public const int name_edit = 2139000285;
            
            public const int pdfview = 2139000286;
            
            public const int programbutton = 2139000287;
            
            public const int radioMail = 2139000288;
            
            public const int radioPDFr = 2139000289;
            
            public const int radioUsb = 2139000290;
            
            public const int radiorExcel = 2139000291;
            
            public const int radiorlocal = 2139000292;
            
            public const int reconnectMQTT = 2139000293;
            
            public const int right = 2139000294;
            
            public const int rightFunCBox1 = 2139000295;
            
            public const int rightFunCBox2 = 2139000296;
            
            public const int rightFunCBox3 = 2139000297;
            
            public const int rightFunCBoxResId = 2139000298;
            
            public const int rightFunMaster = 2139000299;
            
            public const int rightIdEdit = 2139000300;
            
            public const int rightLocationList = 2139000301;
            
            public const int rightNameEdit = 2139000302;
            
            public const int rightScheduleSpinner = 2139000303;
            
            public const int sSetting_form = 2139000304;
            
            public const int s_tact_fromdate = 2139000305;
            
            public const int s_tact_todate = 2139000306;
            
            public const int saveBtn = 2139000307;
            
            public const int serviceKeyStatRecyclerView = 2139000308;
            
            public const int serviceMQTT = 2139000309;
            
            public const int service_cabinetRecyclerView = 2139000310;
            
            public const int service_deviceColSpinner = 2139000311;
            
            public const int service_deviceRowSpinner = 2139000312;
            
            public const int service_info = 2139000313;
            
            public const int service_timetotal = 2139000314;
            
            public const int servicelog = 2139000315;
            
            public const int serviceslotconfigslot = 2139000316;
            
            public const int serviceslotlist = 2139000317;
            
            public const int serviceusertouidlist = 2139000318;
            
            public const int simpledialogtext = 2139000319;
            
            public const int slot_blue = 2139000320;
            
            public const int slot_close = 2139000321;
            
            public const int slot_control_button_back = 2139000322;
            
            public const int slot_green = 2139000323;
            
            public const int slot_open = 2139000324;
            
            public const int slot_orange = 2139000325;
            
            public const int slot_red = 2139000326;
            
            public const int spin_dialog_add_user_id = 2139000327;
            
            public const int spin_dialog_add_user_id_group = 2139000328;
            
            public const int spinnerDialogKeyReservationKey = 2139000329;
            
            public const int spinnerDialogKeyStatusKey = 2139000330;
            
            public const int spinnerResFobId = 2139000331;
            
            public const int statistic_list = 2139000332;
            
            public const int textView8 = 2139000333;
            
            public const int textViewGeneralDialogMessage = 2139000334;
            
            public const int textViewKeys = 2139000335;
            
            public const int textViewLoanFrom = 2139000336;
            
            public const int textViewLoanTo = 2139000337;
            
            public const int tx = 2139000338;
            
            public const int txId = 2139000339;
            
            public const int updateAndromedaIds = 2139000340;
            
            public const int uperButton = 2139000341;
            
            public const int userSettings_listView = 2139000342;
            
            public const int user_admin = 2139000343;
            
            public const int user_item_id = 2139000344;
            
            public const int users_create_dialog_cancel = 2139000345;
            
            public const int users_create_dialog_id = 2139000346;
            
            public const int users_create_dialog_master = 2139000347;
            
            public const int users_create_dialog_name = 2139000348;
            
            public const int users_create_dialog_ok = 2139000349;
            
            public const int users_create_dialog_profiles = 2139000350;
        }
        
        public class Layout {
            
            public const int AccessDoorKeyFobActivityDialogEdit = 2130968576;
            
            public const int AccessDoorKeyFobActivityDialogEditFixed = 2130968577;
            
            public const int AccessDoorKeyFobActivityDialogEditFixedId = 2130968578;
            
            public const int AccessDoorKeyFobActivityLayout = 2130968579;
            
            public const int AccessDoorKeyFobActivityLayout2 = 2130968580;
            
            public const int AccessRuleActivityDialogEdit = 2130968581;
            
            public const int AccessRulesActivityDialogAdd = 2130968582;
            
            public const int AccessRulesActivityLayout = 2130968583;
            
            public const int AlarmEventActivity = 2130968584;
            
            public const int alarmlistview_row = 2130968585;
            
            public const int BoxGroupDialog = 2130968586;
            
            public const int boxlistview_row = 2130968587;
            
            public const int BoxServiceActivityDialogEdit = 2130968588;
            
            public const int BoxServiceActivityDialogRename = 2130968589;
            
            public const int BoxServiceActivityDialogRenameGroup = 2130968590;
            
            public const int CameraFragmentLayout = 2130968591;
            
            public const int CommentDialogAdd = 2130968592;
            
            public const int CommentKeyLayout = 2130968593;
            
            public const int CredentialActivityDialogAdd = 2130968594;
            
            public const int CredentialActivityDialogEdit = 2130968595;
            
            public const int CredentialActivityLayout = 2130968596;
            
            public const int CredentialUserActivityDialogAdd = 2130968597;
            
            public const int DeviceListActivity = 2130968598;
            
            public const int dupa2 = 2130968599;
            
            public const int EventActivity = 2130968600;
            
            public const int EventActivity2 = 2130968601;
            
            public const int eventlistview_row = 2130968602;
            
            public const int EventReportGeneralActivity = 2130968603;
            
            public const int ExportReportDialog = 2130968604;
            
            public const int FactorActivityDialogAddCard = 2130968605;
            
            public const int FactorActivityDialogAddPin = 2130968606;
            
            public const int FactorActivityDialogEdit = 2130968607;
            
            public const int FactorActivityDialogEditPIN = 2130968608;
            
            public const int FactorActivityLayout = 2130968609;
            
            public const int factorlistview_row = 2130968610;
            
            public const int file_picker_list_item = 2130968611;
            
            public const int GeneralDialog = 2130968612;
            
            public const int GeneralDialog2 = 2130968613;
            
            public const int GeneralDialog2a = 2130968614;
            
            public const int GeneralDialogInfo = 2130968615;
            
            public const int GetDepoLayout = 2130968616;
            
            public const int GetKeyActivityDialog = 2130968617;
            
            public const int GetKeyLayout = 2130968618;
            
            public const int GetKeyLayout2 = 2130968619;
            
            public const int GetKeyLayout2nomd = 2130968620;
            
            public const int InstantPin = 2130968621;
            
            public const int InstantPinAuto = 2130968622;
            
            public const int InstantPinWithGroup = 2130968623;
            
            public const int keylistviewlarge_row = 2130968624;
            
            public const int KeyReportActivityDialog = 2130968625;
            
            public const int KeyReservationActivityDialog = 2130968626;
            
            public const int KeysStatusActivity = 2130968627;
            
            public const int keystat_row = 2130968628;
            
            public const int KeyStatusActivityDialog = 2130968629;
            
            public const int KeyStatusActivityDialog2 = 2130968630;
            
            public const int keystatuslistview_row = 2130968631;
            
            public const int LayoutUserActivityDialogAdd2 = 2130968632;
            
            public const int Layoutuserlistviewlarge_row = 2130968633;
            
            public const int ListDialog = 2130968634;
            
            public const int ListDialogSingle = 2130968635;
            
            public const int ListDialogSingleBig = 2130968636;
            
            public const int LoginActivityLayout = 2130968637;
            
            public const int LoginActivityLayout2 = 2130968638;
            
            public const int LoginActivityLayout3 = 2130968639;
            
            public const int LoginActivityLayout4 = 2130968640;
            
            public const int LoginActivityLayout4_rcc4 = 2130968641;
            
            public const int LoginActivityLayout4c = 2130968642;
            
            public const int MainActivityDepositLayout = 2130968643;
            
            public const int MainActivityDepositLayout1 = 2130968644;
            
            public const int MainActivityDepositLayoutNegative = 2130968645;
            
            public const int MainActivityLayout = 2130968646;
            
            public const int MainActivityLayout10 = 2130968647;
            
            public const int MainActivityLayoutFixed = 2130968648;
            
            public const int OfficeModeSchedule = 2130968649;
            
            public const int OfficeModeSchedule1 = 2130968650;
            
            public const int PDFActivitylayout = 2130968651;
            
            public const int preflayout = 2130968652;
            
            public const int preflayoutcat = 2130968653;
            
            public const int RemainPinMailDialog = 2130968654;
            
            public const int ReportActivityLayout = 2130968655;
            
            public const int ReportActivityLayoutRCC = 2130968656;
            
            public const int ReservationActivity = 2130968657;
            
            public const int ReservationActivityDialogAdd = 2130968658;
            
            public const int reslistview_row = 2130968659;
            
            public const int ReturnKeyLayout = 2130968660;
            
            public const int ReturnKeyLayoutnomd = 2130968661;
            
            public const int RightAccessRuleActivityDialogEdit = 2130968662;
            
            public const int RightActivityDialogAdd = 2130968663;
            
            public const int RightActivityDialogEdit = 2130968664;
            
            public const int RightActivityLayout = 2130968665;
            
            public const int ScheduleActivityDialogAdd = 2130968666;
            
            public const int ScheduleActivityDialogEdit = 2130968667;
            
            public const int ScheduleActivityLayout = 2130968668;
            
            public const int ScheduleRangeDelete = 2130968669;
            
            public const int ScheduleRangeDelete2 = 2130968670;
            
            public const int ScheduleRangePicker = 2130968671;
            
            public const int ScheduleRangePicker2 = 2130968672;
            
            public const int Select = 2130968673;
            
            public const int SelfTestLayout = 2130968674;
            
            public const int ServiceabinetLayout = 2130968675;
            
            public const int ServiceActivityLayout2 = 2130968676;
            
            public const int ServiceBoxActivityLayout = 2130968677;
            
            public const int ServiceLogActivityLayout = 2130968678;
            
            public const int ServiceSlotActivityLayout = 2130968679;
            
            public const int ServiceSlotConfigActivity = 2130968680;
            
            public const int Sett2 = 2130968681;
            
            public const int Sett3 = 2130968682;
            
            public const int SettingsActivityDepositLayout = 2130968683;
            
            public const int SettingsActivityLayout = 2130968684;
            
            public const int SlotConfigActivity = 2130968685;
            
            public const int SlotControlDialog = 2130968686;
            
            public const int slotlistview_row = 2130968687;
            
            public const int SlotServiceConfigActivity = 2130968688;
            
            public const int SlotServiceReplaceActivity = 2130968689;
            
            public const int SpinnerStyle = 2130968690;
            
            public const int SpinnerStyleLarge = 2130968691;
            
            public const int splash_activity = 2130968692;
            
            public const int StatActivity = 2130968693;
            
            public const int UserActivityDialogAdd3 = 2130968694;
            
            public const int UserActivityDialogEdit = 2130968695;
            
            public const int UserActivityLayout = 2130968696;
            
            public const int UserGroupActivityDialogAdd = 2130968697;
            
            public const int UserGroupActivityDialogEdit = 2130968698;
            
            public const int UserGroupActivityLayout = 2130968699;
            
            public const int userlistview_row = 2130968700;
            
            public const int userlistview_rowbig = 2130968701;
            
            public const int userlistviewlarge_row = 2130968702;
            
            public const int UserRCC4ActivityDialogAdd = 2130968703;
            
            public const int UserRCCActivityDialogAdd = 2130968704;
            
            public const int UserRCCBoxActivityDialogAdd = 2130968705;
            
            public const int UserReportActivityDialog = 2130968706;
            
            public const int WizzardAdmin = 2130968707;
            
            public const int WorkModeDialogDeposit = 2130968708;
            
            public const int WorkModeDialogRKD = 2130968709;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
            public const int AccessRuleDialog = 2139000351;
            
            public const int AlarmCenter = 2139000352;
            
            public const int AllListView = 2139000353;
            
            public const int BoxAddRenameAll = 2139000354;
            
            public const int BoxGroup = 2139000355;
            
            public const int BoxGroupAddDialog = 2139000356;
            
            public const int BoxServiceDialog = 2139000357;
            
            public const int CredentialSettingsEditLayout = 2139000358;
            
            public const int FactorSettingsAddCardLayout = 2139000359;
            
            public const int FactorSettingsAddPinLayout = 2139000360;
            
            public const int FactorSettingsEditPinLayout = 2139000361;
            
            public const int FactorSettingsEditRFIDLayout = 2139000362;
            
            public const int GeneralSettings = 2139000363;
            
            public const int ListItemBox = 2139000364;
            
            public const int ListItemCabinet = 2139000365;
            
            public const int ListView = 2139000366;
            
            public const int Log = 2139000367;
            
            public const int PDFLayout = 2139000368;
            
            public const int RightEditor = 2139000369;
            
            public const int RightListView = 2139000370;
            
            public const int RightSetDialog = 2139000371;
            
            public const int RightsSett = 2139000372;
            
            public const int ScheduleSettingsEditDialog = 2139000373;
            
            public const int SelfTest = 2139000374;
            
            public const int ServiceCabinet = 2139000375;
            
            public const int ServiceSlotReplace = 2139000376;
            
            public const int ServiceStatictic = 2139000377;
            
            public const int Settings = 2139000378;
            
            public const int SettingsPersonal = 2139000379;
            
            public const int SimpleListItem1 = 2139000380;
            
            public const int SimpleSpinnerDropDownItem = 2139000381;
            
            public const int SimpleSpinnerLayout = 2139000382;
            
            public const int SpinnerTextView = 2139000383;
            
            public const int StatKey = 2139000384;
            
            public const int StatusKeys = 2139000385;
            
            public const int SupportSimpleSpinnerDropDownItem = 2139000386;
            
            public const int UserCredentialEditDialog = 2139000387;
            
            public const int UserGroupsSettingsAddDialog = 2139000388;
            
            public const int UserList = 2139000389;
            
            public const int UserSettingsActivity = 2139000390;
            
            public const int access_rules_settings_edit = 2139000391;
            
            public const int credential_settings_edit_dlg = 2139000392;
            
            public const int credsettings = 2139000393;
            
            public const int creduserdialog = 2139000394;
            
            public const int dialog_add_keyfob = 2139000395;
            
            public const int dialog_add_keyfobfixed = 2139000396;
            
            public const int dialog_key_reservation = 2139000397;
            
            public const int dialog_key_status = 2139000398;
            
            public const int exportreportdialog = 2139000399;
            
            public const int factorsettings = 2139000400;
            
            public const int functiondialog = 2139000401;
            
            public const int general_info_dialog = 2139000402;
            
            public const int generaldialog2 = 2139000403;
            
            public const int keydialog2 = 2139000404;
            
            public const int keydialog2fixed = 2139000405;
            
            public const int keyspinneritem = 2139000406;
            
            public const int list_dialog_layout_big = 2139000407;
            
            public const int list_dialog_layout_new = 2139000408;
            
            public const int report_layout = 2139000409;
            
            public const int report_layout_box = 2139000410;
            
            public const int reservation_edit_dialog = 2139000411;
            
            public const int reservationadddialog = 2139000412;
            
            public const int scheduledialogadd = 2139000413;
            
            public const int serial_port_item = 2139000414;
            
            public const int service = 2139000415;
            
            public const int service_activity_slot_layout = 2139000416;
            
            public const int service_slot_config_activity_layout = 2139000417;
            
            public const int slot_config = 2139000418;
            
            public const int slot_control = 2139000419;
            
            public const int slot_statistic = 2139000420;
            
            public const int spinner_item = 2139000421;
            
            public const int support_simple_spinner_dropdown_item = 2139000422;
            
            public const int support_simple_spinner_dropdown_item_customlayout = 2139000423;
            
            public const int user_beren_add = 2139000424;
            
            public const int user_settings_edit_dlg = 2139000425;
            
            public const int userlist_row = 2139000426;
            
            public const int viewSimpleDialog = 2139000427;
            
            public const int widgetuserrccboxsettingaddix = 2139000428;
            
            public const int wizardadmindialog = 2139000429;
            
            public const int wizardworkmodedepositdialog = 2139000430;
            
            public const int wizardworkmoderkddialog = 2139000431;
        }
        
        public class Menu {
            
            public const int AccessDoorKeyFobListMain = 2131427328;
            
            public const int AccessDoorKeyFobListPopup = 2131427329;
            
            public const int BoxListPopup = 2131427330;
            
            public const int BoxServiceActivityMain = 2131427331;
            
            public const int CredentialListMain = 2131427332;
            
            public const int CredentialListMain4 = 2131427333;
            
            public const int CredentialListMenu = 2131427334;
            
            public const int CredentialListPopup = 2131427335;
            
            public const int EventListMenu = 2131427336;
            
            public const int FactorListMain = 2131427337;
            
            public const int FactorListPopup = 2131427338;
            
            public const int GeneralSettingsMain = 2131427339;
            
            public const int GeneralSettingsMainRCC = 2131427340;
            
            public const int MainMenu = 2131427341;
            
            public const int ReportBoxListMenu = 2131427342;
            
            public const int ReportListMenu = 2131427343;
            
            public const int ReportListMenuGP = 2131427344;
            
            public const int RightListMain = 2131427345;
            
            public const int RightListPopup = 2131427346;
            
            public const int RservationListMain = 2131427347;
            
            public const int RuleListMain = 2131427348;
            
            public const int RuleListPopup = 2131427349;
            
            public const int ScheduleListMain = 2131427350;
            
            public const int ScheduleListPopup = 2131427351;
            
            public const int ServiceMenu = 2131427352;
            
            public const int ServiceMenu2 = 2131427353;
            
            public const int SettingsActivityMain = 2131427354;
            
            public const int UserGroupListMain = 2131427355;
            
            public const int UserGroupListPopup = 2131427356;
            
            public const int UserListMain = 2131427357;
            
            public const int UserListPopup = 2131427358;
            
            public const int UserListPopupMenu = 2131427359;
            
            public const int UserReportListMenu = 2131427360;
            
            static Menu() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Menu() {
            }
            public const int ListPopup = 2139000432;
            
            public const int ListSetAdd = 2139000433;
            
            public const int SettingsMenu = 2139000434;
            
            public const int addmenu = 2139000435;
            
            public const int generalsettings = 2139000436;
            
            public const int generalsettings_bhp = 2139000437;
            
            public const int listcontext_menu = 2139000438;
            
            public const int menu_addusers = 2139000439;
            
            public const int menu_credentialsettings = 2139000440;
            
            public const int menu_factorsettings = 2139000441;
            
            public const int menu_useraction = 2139000442;
            
            public const int popupcredential = 2139000443;
            
            public const int popupmenu = 2139000444;
            
            public const int serviceslotactivitymenu = 2139000445;
            
            public const int userlayoutmenu = 2139000446;
        }
        
        public class Mipmap {
            
            public const int Icon = 2130903040;
            
            static Mipmap() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Mipmap() {
            }
        }
        
        public class Raw {
            
            public const int beep_1x_50ms = 2131099648;
            
            public const int deposit = 2140400000;
            
            public const int beep_2x_2s_error = 2131099649;
            
            public const int beep_2x_50ms_continue = 2131099650;
            
            public const int beep_2x_750ms_deny = 2131099651;
            
            public const int beep_3x_50ms_ok = 2131099652;
            
            public const int beep_5x_50ms_restart = 2131099653;
            
            public const int voice01 = 2131099654;
            
            public const int voice02 = 2131099655;
            
            public const int voice03 = 2131099656;
            
            public const int voice04 = 2131099657;
            
            public const int voice05 = 2131099658;
            
            public const int voice06 = 2131099659;
            
            static Raw() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Raw() {
            }
            public const int beep = 2139000447;
            
            public const int reader_pip = 2139000448;
            
            public const int registered = 2139000449;
        }
        
        public class String {
            
            public const int AccessDoorKeyFobUserDetails = 2131165502;
            
            public const int AddComment = 2131165409;
            
            public const int work_mode_box_deposit = 2141600001;
            
            public const int work_mode_key_cabinet = 2141600000;
            
            public const int AdminMode = 2131165193;
            
            public const int AlarmCenterTitle = 2131165391;
            
            public const int AlarmConfirmAll = 2131165392;
            
            public const int AlarmConfirmed = 2131165390;
            
            public const int AnyMode = 2131165264;
            
            public const int ApplicationLanguageEnUS = 2140100000;
            
            public const int ApplicationName = 2131165186;
            
            public const int AssignTo = 2131165217;
            
            public const int BHPBoxMode = 2131165258;
            
            public const int BoxAny = 2131165211;
            
            public const int BoxAssignedToUser = 2131165609;
            
            public const int BoxEdit = 2131165209;
            
            public const int BoxGroupSett = 2131165207;
            
            public const int BoxIdStart = 2131165219;
            
            public const int BoxMenuRenameAll = 2131165220;
            
            public const int BoxNamePrefix = 2131165218;
            
            public const int BoxNoName = 2131165212;
            
            public const int BoxOpen = 2131165208;
            
            public const int BoxRelease = 2131165210;
            
            public const int BoxServiceTitle = 2131165222;
            
            public const int BoxSett = 2131165206;
            
            public const int Boxdw = 2131165299;
            
            public const int ButtonReturnOther = 2131165410;
            
            public const int ButtonReturnOtherGP = 2131165411;
            
            public const int CabinetFull = 2131165204;
            
            public const int CabinetNoAssign = 2131165205;
            
            public const int CancelAction = 2131165203;
            
            public const int CheckUpdate = 2131165683;
            
            public const int CkForScheduleAllways = 2140200000;
            
            public const int CkForScheduleNegotShedule = 2140200001;
            
            public const int CommentKeyActivity = 2131165289;
            
            public const int ConfigSend = 2131165293;
            
            public const int ControllerSetupText = 2131165278;
            
            public const int CredentialListMenuDelAll = 2131165396;
            
            public const int DeviceDetectionText = 2131165279;
            
            public const int DevicesChange = 2131165227;
            
            public const int DialobEnavbledw = 2131165574;
            
            public const int DialogAbout = 2131165591;
            
            public const int DialogAccessRuleDetails = 2131165484;
            
            public const int DialogAccessRuleId = 2131165485;
            
            public const int DialogAccessRuleLocation = 2131165488;
            
            public const int DialogAccessRuleName = 2131165486;
            
            public const int DialogAccessRuleSchedule = 2131165487;
            
            public const int DialogAdd = 2131165595;
            
            public const int DialogAddRange = 2131165522;
            
            public const int DialogAdminUser = 2131165424;
            
            public const int DialogAlwaysdw = 2131165579;
            
            public const int DialogBox = 2131165214;
            
            public const int DialogBoxRelease = 2131165215;
            
            public const int DialogBoxReleaseQ = 2131165216;
            
            public const int DialogCancel = 2131165594;
            
            public const int DialogCredentialBoxGroup = 2131165460;
            
            public const int DialogCredentialBoxes = 2131165456;
            
            public const int DialogCredentialDetails = 2131165451;
            
            public const int DialogCredentialExternalAllow = 2131165463;
            
            public const int DialogCredentialFactors = 2131165455;
            
            public const int DialogCredentialFastNotAllowed = 2131165461;
            
            public const int DialogCredentialIDdw = 2131165562;
            
            public const int DialogCredentialId = 2131165453;
            
            public const int DialogCredentialMail = 2131165462;
            
            public const int DialogCredentialName = 2131165452;
            
            public const int DialogCredentialRight = 2131165454;
            
            public const int DialogCredentialThread = 2131165457;
            
            public const int DialogCredentialdw = 2131165561;
            
            public const int DialogDeleteConfirm = 2131165389;
            
            public const int DialogDeleteTitle = 2131165388;
            
            public const int DialogDeleteddw = 2131165580;
            
            public const int DialogDuplicate = 2131165414;
            
            public const int DialogEmptyList = 2131165413;
            
            public const int DialogEnabledw = 2131165584;
            
            public const int DialogValnerioIddw = 2131165583;
            
            public const int DialogFactorDetails = 2131165464;
            
            public const int DialogFactorId = 2131165465;
            
            public const int DialogFactorName = 2131165466;
            
            public const int DialogFactorNoUsed = 2131165565;
            
            public const int DialogFactorOneUse = 2131165473;
            
            public const int DialogFactorOneUsedw = 2131165563;
            
            public const int DialogFactorSatusdw = 2131165571;
            
            public const int DialogFactorType = 2131165470;
            
            public const int DialogFactorTypeCard = 2131165471;
            
            public const int DialogFactorTypePin = 2131165472;
            
            public const int DialogFactorTypedw = 2131165570;
            
            public const int DialogFactorUsed = 2131165564;
            
            public const int DialogFactorValue = 2131165467;
            
            public const int DialogFactorValueCard = 2131165469;
            
            public const int DialogFactorValuePin = 2131165468;
            
            public const int DialogFactorsdw = 2131165569;
            
            public const int DialogFastGetdw = 2131165588;
            
            public const int DialogFasteGetNotAvailable = 2131165428;
            
            public const int DialogFobLimit = 2131165427;
            
            public const int DialogFobdw = 2131165587;
            
            public const int DialogFromdw = 2131165585;
            
            public const int DialogFunctionsdw = 2131165575;
            
            public const int DialogGrouopsdw = 2131165566;
            
            public const int DialogIddw = 2131165559;
            
            public const int DialogImportDB = 2131165432;
            
            public const int DialogKeyFobAccompaniment = 2131165497;
            
            public const int DialogKeyFobAuthMode = 2131165498;
            
            public const int DialogKeyFobComment = 2131165499;
            
            public const int DialogKeyFobDeleteQ = 2131165494;
            
            public const int DialogKeyFobValnerioID = 2131165491;
            
            public const int DialogKeyFobExternalAuth = 2131165500;
            
            public const int DialogKeyFobHourCheck = 2131165430;
            
            public const int DialogKeyFobId = 2131165489;
            
            public const int DialogKeyFobInsideZone = 2131165495;
            
            public const int DialogKeyFobInsideZonedw = 2131165496;
            
            public const int DialogKeyFobName = 2131165490;
            
            public const int DialogKeyFobPosition = 2131165493;
            
            public const int DialogKeyFobValue = 2131165492;
            
            public const int DialogKeyStatusAbsent = 2131165553;
            
            public const int DialogKeyStatusKey = 2131165550;
            
            public const int DialogKeyStatusKeyGP = 2131165551;
            
            public const int DialogKeyStatusPresent = 2131165554;
            
            public const int DialogKeyStatusReservation = 2131165555;
            
            public const int DialogKeyStatusReservationNo = 2131165557;
            
            public const int DialogKeyStatusReservationYes = 2131165556;
            
            public const int DialogKeyStatusStatus = 2131165552;
            
            public const int DialogLicense = 2131165592;
            
            public const int DialogLimitReached = 2131165431;
            
            public const int DialogLocationdw = 2131165581;
            
            public const int DialogNamedw = 2131165560;
            
            public const int DialogNo = 2131165434;
            
            public const int DialogNonRACS5Mode = 2131165323;
            
            public const int DialogNonServiceMode = 2131165322;
            
            public const int DialogOK = 2131165593;
            
            public const int DialogPin1 = 2131165435;
            
            public const int DialogPin2 = 2131165436;
            
            public const int DialogPleaseRemoveFobBeforeDel = 2131165422;
            
            public const int DialogPositivedw = 2131165582;
            
            public const int DialogRangeError = 2131165523;
            
            public const int DialogRangeNone = 2131165423;
            
            public const int DialogRemoveFob1 = 2131165419;
            
            public const int DialogRemoveFob1a = 2131165420;
            
            public const int DialogRemoveFob2 = 2131165421;
            
            public const int DialogReportKeyEmptyList = 2131165415;
            
            public const int DialogReportKeyEmptyListGP = 2131165416;
            
            public const int DialogReportUserEmptyList = 2131165417;
            
            public const int DialogResLockdw = 2131165590;
            
            public const int DialogResend = 2131165596;
            
            public const int DialogReservation = 2131165535;
            
            public const int DialogReservationBefore = 2131165540;
            
            public const int DialogReservationBy = 2131165536;
            
            public const int DialogReservationBy2 = 2131165537;
            
            public const int DialogReservationBy3 = 2131165538;
            
            public const int DialogReservationDeleteQ = 2131165558;
            
            public const int DialogReservationDetails = 2131165530;
            
            public const int DialogReservationFob = 2131165531;
            
            public const int DialogReservationFrom = 2131165532;
            
            public const int DialogReservationLock = 2131165549;
            
            public const int DialogReservationLock3 = 2131165539;
            
            public const int DialogReservationTo = 2131165533;
            
            public const int DialogReservationWarning = 2131165534;
            
            public const int DialogRightAccessRules = 2131165478;
            
            public const int DialogRightDetails = 2131165475;
            
            public const int DialogRightFunctionEventLog = 2131165480;
            
            public const int DialogRightFunctionKeyStatus = 2131165481;
            
            public const int DialogRightFunctionMaster = 2131165482;
            
            public const int DialogRightFunctionReservation = 2131165483;
            
            public const int DialogRightFunctionSettings = 2131165479;
            
            public const int DialogRightId = 2131165476;
            
            public const int DialogRightName = 2131165477;
            
            public const int DialogRightsdw = 2131165567;
            
            public const int DialogRulesdw = 2131165573;
            
            public const int DialogScheduleAlways = 2131165513;
            
            public const int DialogScheduleAlwaysdw = 2131165589;
            
            public const int DialogScheduleChange = 2131165524;
            
            public const int DialogScheduleD1 = 2131165515;
            
            public const int DialogScheduleD2 = 2131165516;
            
            public const int DialogScheduleD3 = 2131165517;
            
            public const int DialogScheduleD4 = 2131165518;
            
            public const int DialogScheduleD5 = 2131165519;
            
            public const int DialogScheduleD6 = 2131165520;
            
            public const int DialogScheduleD7 = 2131165521;
            
            public const int DialogScheduleDetails = 2131165503;
            
            public const int DialogScheduleFri = 2131165508;
            
            public const int DialogScheduleId = 2131165512;
            
            public const int DialogScheduleMon = 2131165504;
            
            public const int DialogScheduleName = 2131165511;
            
            public const int DialogScheduleNever = 2131165514;
            
            public const int DialogScheduleSat = 2131165509;
            
            public const int DialogScheduleSun = 2131165510;
            
            public const int DialogScheduleThu = 2131165507;
            
            public const int DialogScheduleTue = 2131165505;
            
            public const int DialogScheduleWed = 2131165506;
            
            public const int DialogScheduledw = 2131165577;
            
            public const int DialogSchedulesdw = 2131165576;
            
            public const int DialogThreadLeveldw = 2131165568;
            
            public const int DialogTodw = 2131165586;
            
            public const int DialogUGroupId = 2131165526;
            
            public const int DialogUGroupName = 2131165527;
            
            public const int DialogUGroupRights = 2131165528;
            
            public const int DialogUserCred = 2131165444;
            
            public const int DialogUserDeleteQ = 2131165447;
            
            public const int DialogUserDetails = 2131165441;
            
            public const int DialogUserFastGet = 2131165450;
            
            public const int DialogUserFixedBox = 2131165213;
            
            public const int DialogUserFobLimit = 2131165446;
            
            public const int DialogUserGroup = 2131165445;
            
            public const int DialogUserGroupDeleteQ = 2131165529;
            
            public const int DialogUserGroupDetails = 2131165525;
            
            public const int DialogUserId = 2131165443;
            
            public const int DialogUserIddw = 2131165572;
            
            public const int DialogUserName = 2131165442;
            
            public const int DialogValuedw = 2131165578;
            
            public const int DialogWarning = 2131165418;
            
            public const int DialogYes = 2131165433;
            
            public const int DialogZoneAnother = 2131165429;
            
            public const int DialogZoneBoth = 2131165426;
            
            public const int DialogZoneCheck = 2131165425;
            
            public const int DialogfactorDeleteQ = 2131165474;
            
            public const int DialogredentialAssigned = 2131165448;
            
            public const int DialogredentialDeleteAnyway = 2131165449;
            
            public const int DialogredentialDeleteQ = 2131165458;
            
            public const int DialogredentialDeleteQBox = 2131165459;
            
            public const int DynamicAssignment = 2131165246;
            
            public const int EnterName = 2131165401;
            
            public const int EvenListProgress = 2131165386;
            
            public const int EvenListProgress2 = 2131165387;
            
            public const int EventListCredential = 2131165381;
            
            public const int EventListFilter = 2131165385;
            
            public const int EventListFob = 2131165382;
            
            public const int EventListLocale = 2131165380;
            
            public const int EventListMenuDelAll = 2131165378;
            
            public const int EventListMenuDelOld = 2131165379;
            
            public const int EventListRange = 2131165384;
            
            public const int EventListValue = 2131165383;
            
            public const int EventReportAll = 2131165362;
            
            public const int EventReportBoxReport = 2131165250;
            
            public const int EventReportDBReport = 2131165368;
            
            public const int EventReportKeyReport = 2131165364;
            
            public const int EventReportKeyReportGP = 2131165365;
            
            public const int EventReportKeyReservation = 2131165372;
            
            public const int EventReportKeyStatus = 2131165369;
            
            public const int EventReportKeysStatus = 2131165370;
            
            public const int EventReportKeysStatusGP = 2131165371;
            
            public const int EventReportStat = 2131165373;
            
            public const int EventReportUserReport = 2131165366;
            
            public const int EventReportUserReportLong = 2131165367;
            
            public const int EventType000 = 2131165733;
            
            public const int EventType001 = 2131165734;
            
            public const int EventType002 = 2131165735;
            
            public const int EventType003 = 2131165736;
            
            public const int EventType004 = 2131165737;
            
            public const int EventType005 = 2131165738;
            
            public const int EventType006 = 2131165739;
            
            public const int EventType007 = 2131165740;
            
            public const int EventType008 = 2131165741;
            
            public const int EventType008gp = 2131165743;
            
            public const int EventType009 = 2131165742;
            
            public const int EventType009gp = 2131165744;
            
            public const int EventType010 = 2131165745;
            
            public const int EventType011 = 2131165746;
            
            public const int EventType012 = 2131165747;
            
            public const int EventType013 = 2131165748;
            
            public const int EventType014 = 2131165749;
            
            public const int EventType015 = 2131165750;
            
            public const int EventType016 = 2131165751;
            
            public const int EventType017 = 2131165752;
            
            public const int EventType017gp = 2131165758;
            
            public const int EventType018 = 2131165753;
            
            public const int EventType018gp = 2131165759;
            
            public const int EventType019 = 2131165754;
            
            public const int EventType019gp = 2131165760;
            
            public const int EventType020 = 2131165755;
            
            public const int EventType020gp = 2131165761;
            
            public const int EventType021 = 2131165756;
            
            public const int EventType021gp = 2131165762;
            
            public const int EventType022 = 2131165757;
            
            public const int EventType022gp = 2131165763;
            
            public const int EventType023 = 2131165764;
            
            public const int EventType024 = 2131165765;
            
            public const int EventType025 = 2131165766;
            
            public const int EventType026 = 2131165767;
            
            public const int EventType027 = 2131165768;
            
            public const int EventType027gp = 2131165772;
            
            public const int EventType028 = 2131165769;
            
            public const int EventType028gp = 2131165773;
            
            public const int EventType029 = 2131165770;
            
            public const int EventType029gp = 2131165774;
            
            public const int EventType030 = 2131165771;
            
            public const int EventType030gp = 2131165775;
            
            public const int EventType031 = 2131165776;
            
            public const int EventType032 = 2131165777;
            
            public const int EventType033 = 2131165778;
            
            public const int EventType034 = 2131165779;
            
            public const int EventType035 = 2131165780;
            
            public const int EventType036 = 2131165781;
            
            public const int EventType037 = 2131165782;
            
            public const int EventType038 = 2131165783;
            
            public const int EventType039 = 2131165784;
            
            public const int EventType039gp = 2131165787;
            
            public const int EventType040 = 2131165785;
            
            public const int EventType040gp = 2131165788;
            
            public const int EventType041 = 2131165786;
            
            public const int EventType041gp = 2131165789;
            
            public const int EventType042 = 2131165790;
            
            public const int EventType043 = 2131165791;
            
            public const int EventType043gp = 2131165793;
            
            public const int EventType044 = 2131165792;
            
            public const int EventType044gp = 2131165794;
            
            public const int EventType045 = 2131165795;
            
            public const int EventType046 = 2131165796;
            
            public const int EventType047 = 2131165797;
            
            public const int EventType048 = 2131165798;
            
            public const int EventType049 = 2131165799;
            
            public const int EventType050 = 2131165800;
            
            public const int EventType051 = 2131165801;
            
            public const int EventType052 = 2131165802;
            
            public const int EventType053 = 2131165803;
            
            public const int EventType054 = 2131165804;
            
            public const int EventType055 = 2131165805;
            
            public const int EventType056 = 2131165806;
            
            public const int EventType057 = 2131165807;
            
            public const int EventType058 = 2131165808;
            
            public const int EventType059 = 2131165809;
            
            public const int EventType060 = 2131165810;
            
            public const int EventType061 = 2131165811;
            
            public const int EventType062 = 2131165812;
            
            public const int EventType063 = 2131165813;
            
            public const int EventType064 = 2131165814;
            
            public const int EventType064gp = 2131165816;
            
            public const int EventType065 = 2131165815;
            
            public const int EventType065gp = 2131165817;
            
            public const int EventType066 = 2131165818;
            
            public const int EventType067 = 2131165819;
            
            public const int EventType068 = 2131165820;
            
            public const int EventType069 = 2131165821;
            
            public const int EventType069gp = 2131165822;
            
            public const int EventType070 = 2131165823;
            
            public const int EventType071 = 2131165824;
            
            public const int EventType072 = 2131165825;
            
            public const int EventType073 = 2131165826;
            
            public const int EventType074 = 2131165827;
            
            public const int EventType075 = 2131165828;
            
            public const int EventType076 = 2131165829;
            
            public const int EventType077 = 2131165830;
            
            public const int EventType078 = 2131165831;
            
            public const int EventType079 = 2131165832;
            
            public const int EventType080 = 2131165833;
            
            public const int EventType081 = 2131165834;
            
            public const int EventType082 = 2131165835;
            
            public const int EventType083 = 2131165836;
            
            public const int EventType084 = 2131165837;
            
            public const int EventType085 = 2131165838;
            
            public const int EventType086 = 2131165839;
            
            public const int EventType087 = 2131165840;
            
            public const int EventType088 = 2131165841;
            
            public const int EventType089 = 2131165842;
            
            public const int EventType090 = 2131165843;
            
            public const int EventType091 = 2131165844;
            
            public const int EventType092 = 2131165845;
            
            public const int EventType093 = 2131165846;
            
            public const int EventType094 = 2131165847;
            
            public const int EventType095 = 2131165848;
            
            public const int EventType096 = 2131165849;
            
            public const int EventType097 = 2131165850;
            
            public const int EventType098 = 2131165851;
            
            public const int EventType099 = 2131165852;
            
            public const int EventType100 = 2131165853;
            
            public const int EventType101 = 2131165854;
            
            public const int EventType102 = 2131165855;
            
            public const int EventType103 = 2131165856;
            
            public const int EventType104 = 2131165857;
            
            public const int EventType105 = 2131165858;
            
            public const int EventType106 = 2131165859;
            
            public const int EventType107 = 2131165860;
            
            public const int EventType108 = 2131165861;
            
            public const int EventType109 = 2131165862;
            
            public const int EventType110 = 2131165863;
            
            public const int EventType111 = 2131165864;
            
            public const int EventType112 = 2131165865;
            
            public const int EventType113 = 2131165866;
            
            public const int EventType114 = 2131165867;
            
            public const int EventType115 = 2131165868;
            
            public const int EventType116 = 2131165869;
            
            public const int EventType117 = 2131165870;
            
            public const int EventType118 = 2131165871;
            
            public const int EventType119 = 2131165872;
            
            public const int EventType120 = 2131165873;
            
            public const int EventType121 = 2131165874;
            
            public const int EventType122 = 2131165875;
            
            public const int EventType123 = 2131165876;
            
            public const int EventType124 = 2131165877;
            
            public const int EventType125 = 2131165878;
            
            public const int EventType126 = 2131165879;
            
            public const int ExpanderSettings = 2131165223;
            
            public const int ExportSett = 2131165329;
            
            public const int ExternalGetLock = 2131165303;
            
            public const int FactorAssignedTo = 2131165397;
            
            public const int FactorNotAssigned = 2131165398;
            
            public const int FactoryProceed = 2131165665;
            
            public const int FinishNow = 2131165200;
            
            public const int FinishNowPost = 2131165201;
            
            public const int FixedBoxMode = 2131165254;
            
            public const int FixedMode = 2131165265;
            
            public const int FobGroup = 2131165501;
            
            public const int FobIsReservedInTime = 2131165541;
            
            public const int ForgotPin = 2131165911;
            
            public const int FunctionNameEventLog = 2131165598;
            
            public const int FunctionNameSettings = 2131165597;
            
            public const int FunctionNotAvailable = 2131165221;
            
            public const int FunctionNotAvailableForUser = 2131165241;
            
            public const int FunctionNotAvailableInThisMode = 2131165240;
            
            public const int GetDeposit = 2131165196;
            
            public const int GetDepositNegative = 2131165198;
            
            public const int GetKeyBusy = 2131165298;
            
            public const int GetKeyPINacc = 2131165407;
            
            public const int GetKeyPINonly = 2131165402;
            
            public const int GetKeyPINorCard = 2131165403;
            
            public const int GetKeyPINown = 2131165408;
            
            public const int Getby = 2131165399;
            
            public const int Hello = 2131165185;
            
            public const int ImportSett = 2131165330;
            
            public const int ImportUsers = 2131165325;
            
            public const int InitSlotsText = 2131165281;
            
            public const int InstallUpdate = 2131165684;
            
            public const int InstantBoxMode = 2131165261;
            
            public const int InstantPin = 2131165247;
            
            public const int ItemReadOnly = 2131165296;
            
            public const int KeyListEmpty = 2131165607;
            
            public const int KeyStatus = 2131165599;
            
            public const int KeysAbsent = 2131165297;
            
            public const int LangProceed = 2131165666;
            
            public const int LangSuffix = 2131165191;
            
            public const int LedLightLevel = 2131165326;
            
            public const int MailNotifyCabinet = 2131165272;
            
            public const int MailNotifyCabinetName = 2131165274;
            
            public const int MailNotifyCabinetPos = 2131165277;
            
            public const int MailNotifyCabinetRow = 2131165276;
            
            public const int MailNotifyEventRegistered = 2131165273;
            
            public const int MailNotifyNoAnswer = 2131165275;
            
            public const int MailPart1 = 2131165270;
            
            public const int MailPart2 = 2131165271;
            
            public const int MailSubjectWarning = 2131165269;
            
            public const int MainMenuAbout = 2131165621;
            
            public const int MainMenuAdd = 2131165614;
            
            public const int MainMenuAddCard = 2131165616;
            
            public const int MainMenuAddPin = 2131165617;
            
            public const int MainMenuAddWithBox = 2131165615;
            
            public const int MainMenuBMP = 2131165619;
            
            public const int MainMenuChoose = 2131165618;
            
            public const int MainMenuDeviceDetect = 2131165620;
            
            public const int MainMenuLicense = 2131165622;
            
            public const int Manual = 2131165190;
            
            public const int MultiBoxMode = 2131165255;
            
            public const int NoData = 2131165610;
            
            public const int NoDownloadedUpdate = 2131165324;
            
            public const int NoFile = 2131165608;
            
            public const int NoServiceSlot = 2131165283;
            
            public const int NoUser = 2131165611;
            
            public const int NoUserLoginRes = 2131165548;
            
            public const int ObjectError = 2131165606;
            
            public const int OnlyOpen = 2131165202;
            
            public const int OpenCabinets = 2131165300;
            
            public const int OpenCabinetsAll = 2131165301;
            
            public const int OpenDeposit = 2131165195;
            
            public const int ParcelMailTitle = 2131165245;
            
            public const int PinExists = 2131165440;
            
            public const int PinMismatch = 2131165437;
            
            public const int PinToEasy = 2131165439;
            
            public const int PinToShort = 2131165438;
            
            public const int PoolBoxMode = 2131165256;
            
            public const int PoolBoxModeNegative = 2131165257;
            
            public const int PostBoxMode = 2131165259;
            
            public const int PrefAdminPass = 2131165646;
            
            public const int PrefAlertTime = 2131165685;
            
            public const int PrefAutoClose = 2131165649;
            
            public const int PrefAutoLogOff = 2131165647;
            
            public const int PrefAutoOpen = 2131165233;
            
            public const int PrefAutoReleaseDeposit = 2131165696;
            
            public const int PrefAutoReleaseDepositTime = 2131165697;
            
            public const int PrefAutoReport = 2131165729;
            
            public const int PrefAutoReport2 = 2131165730;
            
            public const int PrefAutoReportTime = 2131165731;
            
            public const int PrefBHPAnyReader = 2131165244;
            
            public const int PrefCabinetLockPolar = 2131165225;
            
            public const int PrefCabinetLockTime = 2131165224;
            
            public const int PrefCamera = 2131165695;
            
            public const int PrefCatDisplay = 2131165645;
            
            public const int PrefCatGeneral = 2131165642;
            
            public const int PrefCatKey = 2131165699;
            
            public const int PrefCatKeyGP = 2131165713;
            
            public const int PrefCatOffice = 2131165643;
            
            public const int PrefCatReport = 2131165728;
            
            public const int PrefCatReservation = 2131165644;
            
            public const int PrefCustomWallpaper = 2131165661;
            
            public const int PrefDeviceMac = 2131165688;
            
            public const int PrefEmail = 2131165668;
            
            public const int PrefEmailAddress = 2131165669;
            
            public const int PrefEmailAddressTo1 = 2131165675;
            
            public const int PrefEmailAddressTo2 = 2131165676;
            
            public const int PrefEmailHost = 2131165673;
            
            public const int PrefEmailLogin = 2131165670;
            
            public const int PrefEmailNotification = 2131165711;
            
            public const int PrefEmailPass = 2131165671;
            
            public const int PrefEmailPort = 2131165672;
            
            public const int PrefEmailSSL = 2131165674;
            
            public const int PrefFastBHP = 2131165228;
            
            public const int PrefFastGetShowAbsent = 2131165698;
            
            public const int PrefFastGetShowAbsentGP = 2131165716;
            
            public const int PrefFastReturn = 2131165374;
            
            public const int PrefFastReturnGP = 2131165714;
            
            public const int PrefFireAlarmEnable = 2131165692;
            
            public const int PrefFireAlarmEnableGP = 2131165693;
            
            public const int PrefFixedFobPosition = 2131165662;
            
            public const int PrefFobComment = 2131165710;
            
            public const int PrefFobCommentFixed1 = 2131165723;
            
            public const int PrefFobCommentFixed2 = 2131165724;
            
            public const int PrefFobCommentFixed3 = 2131165725;
            
            public const int PrefFobCommentOnDemand = 2131165722;
            
            public const int PrefFobCommentTitle = 2131165721;
            
            public const int PrefFobIdentification = 2131165726;
            
            public const int PrefFobIdentificationGP = 2131165727;
            
            public const int PrefGetShowAbsent = 2131165700;
            
            public const int PrefGetShowAbsentGP = 2131165715;
            
            public const int PrefGracePeriod = 2131165242;
            
            public const int PrefGroupBHP = 2131165230;
            
            public const int PrefGroupInstant = 2131165229;
            
            public const int PrefGroupPool = 2131165231;
            
            public const int PrefHideReservation = 2131165707;
            
            public const int PrefInstantCardNeeded = 2131165234;
            
            public const int PrefInstantCardNeededStoreOnly = 2131165235;
            
            public const int PrefInstantFastStore = 2131165239;
            
            public const int PrefInstantGroup = 2131165232;
            
            public const int PrefInstantMulti = 2131165236;
            
            public const int PrefInstantMultiStore = 2131165238;
            
            public const int PrefInstantQR = 2131165237;
            
            public const int PrefInstantShowPIN = 2131165251;
            
            public const int PrefLockBeforeReservation = 2131165652;
            
            public const int PrefLockBeforeReservationTime = 2131165653;
            
            public const int PrefLockDuringReservation = 2131165654;
            
            public const int PrefLockDuringReservationGP = 2131165655;
            
            public const int PrefLogOffTimeout = 2131165648;
            
            public const int PrefLogOutDelay = 2131165376;
            
            public const int PrefLogOutDelayGP = 2131165377;
            
            public const int PrefMaxReservationTime = 2131165656;
            
            public const int PrefMaxTimeGet = 2131165691;
            
            public const int PrefMaxTimeGetEnable = 2131165690;
            
            public const int PrefOfficeDoorOnly = 2131165694;
            
            public const int PrefOfficeMode = 2131165650;
            
            public const int PrefOfficeModeSchedule = 2131165651;
            
            public const int PrefOwner = 2131165667;
            
            public const int PrefPostPeriod = 2131165249;
            
            public const int PrefPreAlertTime = 2131165686;
            
            public const int PrefRACS5 = 2131165677;
            
            public const int PrefRACS5Enable = 2131165682;
            
            public const int PrefRACS5Password = 2131165681;
            
            public const int PrefRACS5Port = 2131165678;
            
            public const int PrefRACS5tls = 2131165375;
            
            public const int PrefRACSid = 2131165689;
            
            public const int PrefRACSlogin = 2131165679;
            
            public const int PrefRACSserveraddress = 2131165680;
            
            public const int PrefRelogin = 2131165720;
            
            public const int PrefSelectiveCabinetOpening = 2131165719;
            
            public const int PrefSerialNumber = 2131165687;
            
            public const int PrefShortcutGet = 2131165708;
            
            public const int PrefShortcutGetGP = 2131165717;
            
            public const int PrefShortcutSingle = 2131165709;
            
            public const int PrefShortcutSingleGP = 2131165718;
            
            public const int PrefStoreLock = 2131165252;
            
            public const int PrefTextLoginColor = 2131165657;
            
            public const int PrefVoice = 2131165706;
            
            public const int PrefWWWLogout = 2131165732;
            
            public const int PrefsendAlarmMessages = 2131165712;
            
            public const int Prefwww = 2131165701;
            
            public const int PrefwwwEnable = 2131165702;
            
            public const int PrefwwwPassword = 2131165705;
            
            public const int PrefwwwPort = 2131165703;
            
            public const int Prefwwwlogin = 2131165704;
            
            public const int PreparingSlotsText = 2131165280;
            
            public const int RKDGeneralPurpose = 2131165268;
            
            public const int RKDnoDoor = 2131165267;
            
            public const int RKDshutter = 2131165266;
            
            public const int ReOpen = 2131165199;
            
            public const int ReadAccCard = 2131165406;
            
            public const int ReadCard = 2131165404;
            
            public const int ReadOwnCard = 2131165405;
            
            public const int ReleaseAll = 2131165400;
            
            public const int Relogin = 2131165302;
            
            public const int RemotePostMode = 2131165262;
            
            public const int ReplaceSlotTitle = 2131165328;
            
            public const int ReportAll = 2131165363;
            
            public const int ReportCenterTitle = 2131165393;
            
            public const int ReportEvent = 2131165339;
            
            public const int ReportKey = 2131165341;
            
            public const int ReportKeyGP = 2131165342;
            
            public const int ReportMenuBoxChoose = 2131165625;
            
            public const int ReportMenuChoose = 2131165623;
            
            public const int ReportMenuChooseGP = 2131165624;
            
            public const int ReportMenuExport = 2131165627;
            
            public const int ReportStatistics = 2131165394;
            
            public const int ReportStatisticsGP = 2131165395;
            
            public const int ReportUser = 2131165340;
            
            public const int ReportUserMenuChoose = 2131165626;
            
            public const int ReportUserMenuChooseLong = 2131165969;
            
            public const int Reservationenddatenone = 2131165547;
            
            public const int Reservationrangeend = 2131165542;
            
            public const int Reservationrangelong = 2131165543;
            
            public const int Reservationrangelong2 = 2131165544;
            
            public const int Reservationstartdatenone = 2131165546;
            
            public const int Reservationstartpast = 2131165545;
            
            public const int SelfTestIPconflict = 2131165332;
            
            public const int SelfTestTitle = 2131165331;
            
            public const int ServiceCol = 2131165285;
            
            public const int ServiceNew = 2131165288;
            
            public const int ServiceRow = 2131165284;
            
            public const int ServiceSlotExist = 2131165286;
            
            public const int ServiceSlotProgram = 2131165287;
            
            public const int SettAccessPointKeyFobList = 2131165311;
            
            public const int SettAccessPointKeyFobListGP = 2131165312;
            
            public const int SettAccessRulesList = 2131165310;
            
            public const int SettCredentialList = 2131165306;
            
            public const int SettEventsReports = 2131165314;
            
            public const int SettFactorList = 2131165305;
            
            public const int SettRightList = 2131165308;
            
            public const int SettScheduleList = 2131165309;
            
            public const int SettSettings = 2131165304;
            
            public const int SettUserGroupList = 2131165313;
            
            public const int SettUserList = 2131165307;
            
            public const int SettingsActivityCabStatus = 2131165641;
            
            public const int SettingsActivityMenuAbout = 2131165634;
            
            public const int SettingsActivityMenuExportDb = 2131165628;
            
            public const int SettingsActivityMenuImportDb = 2131165629;
            
            public const int SettingsActivityMenuLicense = 2131165635;
            
            public const int SettingsActivityMenuLicenseApp = 2131165636;
            
            public const int SettingsActivityMenuShowLauncher = 2131165630;
            
            public const int SettingsActivityMenuSystemSettings = 2131165631;
            
            public const int SettingsActivityRacsStatus = 2131165640;
            
            public const int SettingsActivityWrongFile = 2131165638;
            
            public const int SettingsActivityWwwStatus = 2131165639;
            
            public const int SettingsActivityshowFiles = 2131165633;
            
            public const int SettingsActivityshowmd70settings = 2131165632;
            
            public const int SlotConfigTitle = 2131165327;
            
            public const int StoreDeposit = 2131165194;
            
            public const int StoreDepositNegative = 2131165197;
            
            public const int ToolBoxMode = 2131165260;
            
            public const int UnkUserInstantPin = 2131165248;
            
            public const int UpdatingControllerStatesText = 2131165282;
            
            public const int UserPostMan = 2131165243;
            
            public const int UserReportUser = 2131165600;
            
            public const int UserWithAssignedbox = 2131165226;
            
            public const int ValueEmpty = 2131165602;
            
            public const int ValueExist = 2131165601;
            
            public const int ValueFormatError = 2131165603;
            
            public const int ValueShort = 2131165604;
            
            public const int ValueWrongRange = 2131165605;
            
            public const int WizardDepositMode = 2131165253;
            
            public const int WizardRKDMode = 2131165263;
            
            public const int access_error = 2131165315;
            
            public const int alarms_breadcrumb_label = 2131165983;
            
            public const int app_name = 2131165188;
            
            public const int april = 2131165960;
            
            public const int august = 2131165964;
            
            public const int box_controller_top_bar_title = 2131165897;
            
            public const int box_edit_popup_title = 2131166001;
            
            public const int box_group_add_popup_title = 2131166004;
            
            public const int box_group_breadcrumb_label = 2131165913;
            
            public const int box_group_detail_popup_title = 2131166002;
            
            public const int box_group_edit_popup_title = 2131166003;
            
            public const int box_group_table_header_title = 2131165914;
            
            public const int box_rename_all_popup_title = 2131165999;
            
            public const int box_rename_popup_title = 2131166000;
            
            public const int box_service_breadcrumb_label = 2131165909;
            
            public const int box_service_table_header_title = 2131165910;
            
            public const int breadcrumb_label_login = 2131165901;
            
            public const int breadcrumb_label_start = 2131165900;
            
            public const int button_add = 2131166055;
            
            public const int button_add_card = 2131166056;
            
            public const int button_add_pin = 2131166057;
            
            public const int button_add_range = 2131166058;
            
            public const int button_cancel = 2131166052;
            
            public const int button_close = 2131166053;
            
            public const int button_edit = 2131166054;
            
            public const int button_filter = 2131166059;
            
            public const int button_login = 2131166049;
            
            public const int button_logout = 2131166050;
            
            public const int button_ok = 2131166051;
            
            public const int configuration_breadcrumb_label = 2131165973;
            
            public const int configuration_display_table_header_title = 2131165978;
            
            public const int configuration_email_table_header_title = 2131165980;
            
            public const int configuration_general_table_header_title = 2131165976;
            
            public const int configuration_header_label = 2131165974;
            
            public const int configuration_keys_reservations_table_header_title = 2131165977;
            
            public const int configuration_racs5_settings_table_header_title = 2131165979;
            
            public const int confirm_delete_operation_message = 2131166066;
            
            public const int confirm_logout_message = 2131166060;
            
            public const int connection_timeout_error_message = 2131166062;
            
            public const int data_too_large = 2131166073;
            
            public const int day_not_selected_message = 2131165936;
            
            public const int december = 2131165968;
            
            public const int dow_dropdown_choose_day = 2131165934;
            
            public const int downloading_picture_error_message = 2131165972;
            
            public const int email_send_success_message = 2131165912;
            
            public const int empty_login_message = 2131165907;
            
            public const int empty_password_message = 2131165908;
            
            public const int empty_value_message = 2131166064;
            
            public const int events_breadcrumb_label = 2131165946;
            
            public const int events_header_label = 2131165947;
            
            public const int events_table_header_timestamp = 2131165949;
            
            public const int events_table_header_title = 2131165948;
            
            public const int exportDbToFailed = 2131165318;
            
            public const int exportDbToSdSuccesfull = 2131165317;
            
            public const int exportDbToUsbSuccesfull = 2131165316;
            
            public const int exportReportChoose = 2131165354;
            
            public const int exportReportDest = 2131165356;
            
            public const int exportReportEmailError = 2131165337;
            
            public const int exportReportFormat = 2131165355;
            
            public const int exportReportTemail1Succesfull = 2131165335;
            
            public const int exportReportTemail2Succesfull = 2131165336;
            
            public const int exportReportToSdSuccesfull = 2131165333;
            
            public const int exportReportToUSBSuccesfull = 2131165334;
            
            public const int exportReportUSBError = 2131165338;
            
            public const int exportReportemail = 2131165361;
            
            public const int exportReportexcel = 2131165358;
            
            public const int exportReportlocal = 2131165360;
            
            public const int exportReportpdf = 2131165357;
            
            public const int exportReportusb = 2131165359;
            
            public const int factor_add_card_popup_title = 2131166019;
            
            public const int factor_add_pin_popup_title = 2131166020;
            
            public const int factor_detail_popup_title = 2131166017;
            
            public const int factor_edit_popup_title = 2131166018;
            
            public const int factors_breadcrumb_label = 2131165940;
            
            public const int factors_header_label = 2131165941;
            
            public const int factors_table_header_title = 2131165942;
            
            public const int factoryReset = 2131165663;
            
            public const int falseString = 2131165922;
            
            public const int fastreturninfo = 2131165295;
            
            public const int february = 2131165958;
            
            public const int fixedreturninfo = 2131165412;
            
            public const int fob_add_popup_title = 2131166009;
            
            public const int fob_detail_popup_title = 2131166005;
            
            public const int fob_edit_popup_title = 2131166007;
            
            public const int fob_gp_add_popup_title = 2131166010;
            
            public const int fob_gp_detail_popup_title = 2131166006;
            
            public const int fob_gp_edit_popup_title = 2131166008;
            
            public const int fobs_breadcrumb_label = 2131165915;
            
            public const int fobs_gp_breadcrumb_label = 2131165918;
            
            public const int fobs_gp_header_label = 2131165919;
            
            public const int fobs_gp_table_header_title = 2131165920;
            
            public const int fobs_header_label = 2131165916;
            
            public const int fobs_table_header_title = 2131165917;
            
            public const int friday_short = 2131165954;
            
            public const int group0 = 2131165344;
            
            public const int group1 = 2131165345;
            
            public const int group2 = 2131165346;
            
            public const int group3 = 2131165347;
            
            public const int group4 = 2131165348;
            
            public const int group5 = 2131165349;
            
            public const int group6 = 2131165350;
            
            public const int group7 = 2131165351;
            
            public const int group8 = 2131165352;
            
            public const int group9 = 2131165353;
            
            public const int hello = 2131165187;
            
            public const int hour_24_format_allowed_message = 2131165981;
            
            public const int importDbToFailed = 2131165321;
            
            public const int importDbToSdSuccesfull = 2131165320;
            
            public const int importDbToUsbSuccesfull = 2131165319;
            
            public const int input_placeholder_search = 2131166061;
            
            public const int invalid_ip_address_message = 2131165982;
            
            public const int january = 2131165957;
            
            public const int july = 2131165963;
            
            public const int june = 2131165962;
            
            public const int key_depositor_top_bar_title = 2131165896;
            
            public const int key_status_breadcrumb_label = 2131165992;
            
            public const int key_status_gp_breadcrumb_label = 2131165995;
            
            public const int key_status_gp_header_label = 2131165996;
            
            public const int key_status_gp_table_header_title = 2131165997;
            
            public const int key_status_header_label = 2131165993;
            
            public const int key_status_table_header_title = 2131165994;
            
            public const int langReset = 2131165664;
            
            public const int language_code = 2140100001;
            
            public const int library_name = 2131165184;
            
            public const int login_alert_message_empty_field = 2131165904;
            
            public const int login_alert_message_unknown_error = 2131165906;
            
            public const int login_alert_message_wrong_credentials = 2131165905;
            
            public const int mailkeytime = 2131165343;
            
            public const int mainmenu_settings = 2131165189;
            
            public const int march = 2131165959;
            
            public const int may = 2131165961;
            
            public const int missing_files_messsage = 2131166076;
            
            public const int monday_short = 2131165950;
            
            public const int nav_item_label_alarms = 2131165892;
            
            public const int nav_item_label_box_group = 2131165882;
            
            public const int nav_item_label_box_service = 2131165881;
            
            public const int nav_item_label_configuration = 2131165890;
            
            public const int nav_item_label_factors = 2131165887;
            
            public const int nav_item_label_fobs = 2131165883;
            
            public const int nav_item_label_fobs_gp = 2131165884;
            
            public const int nav_item_label_key_status = 2131165894;
            
            public const int nav_item_label_key_status_gp = 2131165895;
            
            public const int nav_item_label_office_mode = 2131165891;
            
            public const int nav_item_label_reports = 2131165889;
            
            public const int nav_item_label_reservations = 2131165893;
            
            public const int nav_item_label_rights = 2131165886;
            
            public const int nav_item_label_schedules = 2131165885;
            
            public const int nav_item_label_users = 2131165888;
            
            public const int november = 2131165967;
            
            public const int october = 2131165966;
            
            public const int page_not_found_message = 2131166075;
            
            public const int placeholder_input_login = 2131165902;
            
            public const int placeholder_input_password = 2131165903;
            
            public const int popup_access_to_events_logs_label = 2131166034;
            
            public const int popup_access_to_key_status_label = 2131166035;
            
            public const int popup_access_to_settings_label = 2131166033;
            
            public const int popup_always_label = 2131166032;
            
            public const int popup_card_code_label = 2131166042;
            
            public const int popup_credential_label = 2131166041;
            
            public const int popup_factor_type_label = 2131166040;
            
            public const int popup_factors_label = 2131166044;
            
            public const int popup_fast_get_label = 2131166046;
            
            public const int popup_functions_label = 2131166039;
            
            public const int popup_id_label = 2131166027;
            
            public const int popup_inner_zone_label = 2131166030;
            
            public const int popup_localisation_label = 2131166037;
            
            public const int popup_master_exeption_label = 2131166047;
            
            public const int popup_name_label = 2131166028;
            
            public const int popup_omit_reservation_label = 2131166036;
            
            public const int popup_pin_value_label = 2131166043;
            
            public const int popup_rename_name_label = 2131166048;
            
            public const int popup_return_time_required_label = 2131166031;
            
            public const int popup_rights_label = 2131166045;
            
            public const int popup_schedule_label = 2131166038;
            
            public const int popup_value_label = 2131166029;
            
            public const int popupedit = 2131165612;
            
            public const int popupremove = 2131165613;
            
            public const int port_not_valid_message = 2131165975;
            
            public const int prealarm = 2131165290;
            
            public const int prealarmCT = 2131165292;
            
            public const int prealarmRCC = 2131165291;
            
            public const int prefdark = 2131165659;
            
            public const int preflight = 2131165658;
            
            public const int preforange = 2131165660;
            
            public const int range_not_valid_message = 2131165935;
            
            public const int remote_release_fob_0 = 2131165923;
            
            public const int remote_release_fob_0_gp = 2131165928;
            
            public const int remote_release_fob_1 = 2131165924;
            
            public const int remote_release_fob_1_gp = 2131165929;
            
            public const int remote_release_fob_2 = 2131165925;
            
            public const int remote_release_fob_2_gp = 2131165930;
            
            public const int remote_release_fob_3 = 2131165926;
            
            public const int remote_release_fob_4 = 2131165927;
            
            public const int remotekey = 2131165294;
            
            public const int report_exported_success_message = 2131165970;
            
            public const int reservation_add_popup_title = 2131166026;
            
            public const int reservation_date_input_placeholder = 2131165990;
            
            public const int reservation_detail_popup_title = 2131166024;
            
            public const int reservation_edit_popup_title = 2131166025;
            
            public const int reservation_max_time_part1_message = 2131165988;
            
            public const int reservation_max_time_part2_message = 2131165989;
            
            public const int reservation_time_input_placeholder = 2131165991;
            
            public const int reservation_user_popup_title = 2131165987;
            
            public const int reservations_breadcrumb_label = 2131165984;
            
            public const int reservations_header_label = 2131165985;
            
            public const int reservations_table_header_title = 2131165986;
            
            public const int right_add_popup_title = 2131166016;
            
            public const int right_detail_popup_title = 2131166014;
            
            public const int right_edit_popup_title = 2131166015;
            
            public const int rights_breadcrumb_label = 2131165937;
            
            public const int rights_header_label = 2131165938;
            
            public const int rights_table_header_title = 2131165939;
            
            public const int rkd32 = 2131165898;
            
            public const int rkd_start_page_message = 2131165899;
            
            public const int saturday_short = 2131165955;
            
            public const int save_on_disk_message = 2131165971;
            
            public const int schedule_add_popup_title = 2131166013;
            
            public const int schedule_detail_popup_title = 2131166011;
            
            public const int schedule_edit_popup_title = 2131166012;
            
            public const int schedules_breadcrumb_label = 2131165931;
            
            public const int schedules_header_label = 2131165932;
            
            public const int schedules_table_header_title = 2131165933;
            
            public const int september = 2131165965;
            
            public const int settingsactivitymenu_remotesupport = 2131165637;
            
            public const int sunday_short = 2131165956;
            
            public const int table_dropdown_item_delete = 2131166068;
            
            public const int table_dropdown_item_edit = 2131166067;
            
            public const int table_dropdown_item_open = 2131166069;
            
            public const int table_dropdown_item_remote_release = 2131166071;
            
            public const int table_dropdown_item_remote_release_gp = 2131166072;
            
            public const int table_dropdown_item_rename = 2131166070;
            
            public const int thursday_short = 2131165953;
            
            public const int trueString = 2131165921;
            
            public const int tuesday_short = 2131165951;
            
            public const int unauthorized_message = 2131166074;
            
            public const int unknown_error_message = 2131166063;
            
            public const int unknown_user = 2131165998;
            
            public const int user_add_popup_title = 2131166023;
            
            public const int user_detail_popup_title = 2131166021;
            
            public const int user_edit_popup_title = 2131166022;
            
            public const int users_breadcrumb_label = 2131165943;
            
            public const int users_header_label = 2131165944;
            
            public const int users_table_header_title = 2131165945;
            
            public const int value_exists = 2131166065;
            
            public const int website_title = 2131165880;
            
            public const int wednesday_short = 2131165952;
            
            public const int znakmniejszosci = 2131165192;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
            public const int BoxCredentialName = 2139000450;
            
            public const int Cancel = 2139000451;
            
            public const int CardID = 2139000452;
            
            public const int CheckedNonIsEmpty = 2139000453;
            
            public const int CredentialFastGetLabel = 2139000454;
            
            public const int CredentialMasterLabel = 2139000455;
            
            public const int CredentialUserSettingsTitle = 2139000456;
            
            public const int Database_FactorNone = 2139000457;
            
            public const int Deletegroup = 2139000458;
            
            public const int DialogCRAddHHcRightFail = 2139000459;
            
            public const int DialogCRDelRight = 2139000460;
            
            public const int DialogCRDelRightAskFurther = 2139000461;
            
            public const int DialogCRDelRightUsedBy = 2139000462;
            
            public const int DialogCRNoScheduleToAssign = 2139000463;
            
            public const int DialogCRRightInfoLocationList = 2139000464;
            
            public const int DialogCRRightInfoRightID = 2139000465;
            
            public const int DialogCRRightInfoRightName = 2139000466;
            
            public const int DialogCredentialFunction = 2139000467;
            
            public const int Eventsandreports = 2139000468;
            
            public const int Fri = 2139000469;
            
            public const int Friday = 2139000470;
            
            public const int Group0 = 2139000471;
            
            public const int Group1 = 2139000472;
            
            public const int Group2 = 2139000473;
            
            public const int Group3 = 2139000474;
            
            public const int Group4 = 2139000475;
            
            public const int Group5 = 2139000476;
            
            public const int Group6 = 2139000477;
            
            public const int Group7 = 2139000478;
            
            public const int Group8 = 2139000479;
            
            public const int Group9 = 2139000480;
            
            public const int Id = 2139000481;
            
            public const int KYFB_FORMATERROR = 2139000482;
            
            public const int Keygroup = 2139000483;
            
            public const int Keygroupspermissions = 2139000484;
            
            public const int ListRightFunEvent = 2139000485;
            
            public const int ListRightFunKey = 2139000486;
            
            public const int ListRightFunMaster = 2139000487;
            
            public const int ListRightFunReservation = 2139000488;
            
            public const int ListRightFunSetting = 2139000489;
            
            public const int ListScheduleTitle = 2139000490;
            
            public const int Missingentryfields = 2139000491;
            
            public const int Mon = 2139000492;
            
            public const int Monday = 2139000493;
            
            public const int Name = 2139000494;
            
            public const int NoSchedules = 2139000495;
            
            public const int No_rules = 2139000496;
            
            public const int Norightsfound = 2139000497;
            
            public const int Permissions = 2139000498;
            
            public const int PleaseWait = 2139000499;
            
            public const int ProcessingRequest = 2139000500;
            
            public const int ProgressDialogDBMessage = 2139000501;
            
            public const int ProgressDialogDBTitle = 2139000502;
            
            public const int ProgressDialog_Busy_message = 2139000503;
            
            public const int ProgressDialog_Busy_title = 2139000504;
            
            public const int QuestionCancel = 2139000505;
            
            public const int QuestionDeleteUser = 2139000506;
            
            public const int RACS_EmptyRes = 2139000507;
            
            public const int RACS_ErrorInMaxTimeRange = 2139000508;
            
            public const int RACS_ErrorInMaxTimeRangeHours = 2139000509;
            
            public const int RACS_ErrorInReservation = 2139000510;
            
            public const int RACS_ErrorInTimeRange = 2139000511;
            
            public const int RACS_Generalpurpose = 2139000512;
            
            public const int RACS_RangeEndWrong = 2139000513;
            
            public const int RACS_RangeStartInFuture = 2139000514;
            
            public const int RACS_RangeStartWrong = 2139000515;
            
            public const int RightLabel = 2139000516;
            
            public const int RightSelectLabel = 2139000517;
            
            public const int Sa = 2139000518;
            
            public const int Saturday = 2139000519;
            
            public const int SettingOff = 2139000520;
            
            public const int SettingOn = 2139000521;
            
            public const int Sun = 2139000522;
            
            public const int Sunday = 2139000523;
            
            public const int Thu = 2139000524;
            
            public const int Thursday = 2139000525;
            
            public const int Tue = 2139000526;
            
            public const int Tuesday = 2139000527;
            
            public const int USR_GROUP0 = 2139000528;
            
            public const int USR_GROUP1 = 2139000529;
            
            public const int USR_GROUP2 = 2139000530;
            
            public const int USR_GROUP3 = 2139000531;
            
            public const int USR_GROUP4 = 2139000532;
            
            public const int USR_GROUP5 = 2139000533;
            
            public const int USR_GROUP6 = 2139000534;
            
            public const int USR_GROUP7 = 2139000535;
            
            public const int USR_GROUP8 = 2139000536;
            
            public const int USR_GROUP9 = 2139000537;
            
            public const int USR_SAME_IDERROR = 2139000538;
            
            public const int USR_SAME_IDPRESENTERROR = 2139000539;
            
            public const int USR_SAME_NAME = 2139000540;
            
            public const int Wed = 2139000541;
            
            public const int Wednesday = 2139000542;
            
            public const int add_date_format = 2139000543;
            
            public const int agtUserSettings = 2139000544;
            
            public const int alarms_report_title = 2139000545;
            
            public const int askUserDel = 2139000546;
            
            public const int btnCancel = 2139000547;
            
            public const int cabinet = 2139000548;
            
            public const int cabinet_with_parameters = 2139000549;
            
            public const int close = 2139000550;
            
            public const int credential = 2139000551;
            
            public const int cur_date_format = 2139000552;
            
            public const int db_1CardEncoding = 2139000553;
            
            public const int db_4PinEncoding = 2139000554;
            
            public const int db_AssignedCredentialError = 2139000555;
            
            public const int db_CredentialTitle = 2139000556;
            
            public const int db_FactorRemoveOkQuestion = 2139000557;
            
            public const int db_NeedRemoveError = 2139000558;
            
            public const int db_RemoveCancelResponse = 2139000559;
            
            public const int db_RemoveOkQuestion = 2139000560;
            
            public const int dialogCancel = 2139000561;
            
            public const int dialogMessage = 2139000562;
            
            public const int dialogQuestionGroupDel = 2139000563;
            
            public const int dialog_key_status_key = 2139000564;
            
            public const int dlgWaitToComplete = 2139000565;
            
            public const int emptyfactorlist__ededitdialog2 = 2139000566;
            
            public const int event_type_1 = 2139000567;
            
            public const int event_type_10 = 2139000568;
            
            public const int event_type_100 = 2139000569;
            
            public const int event_type_101 = 2139000570;
            
            public const int event_type_102 = 2139000571;
            
            public const int event_type_103 = 2139000572;
            
            public const int event_type_104 = 2139000573;
            
            public const int event_type_105 = 2139000574;
            
            public const int event_type_106 = 2139000575;
            
            public const int event_type_107 = 2139000576;
            
            public const int event_type_108 = 2139000577;
            
            public const int event_type_109 = 2139000578;
            
            public const int event_type_11 = 2139000579;
            
            public const int event_type_110 = 2139000580;
            
            public const int event_type_111 = 2139000581;
            
            public const int event_type_112 = 2139000582;
            
            public const int event_type_113 = 2139000583;
            
            public const int event_type_114 = 2139000584;
            
            public const int event_type_115 = 2139000585;
            
            public const int event_type_116 = 2139000586;
            
            public const int event_type_117 = 2139000587;
            
            public const int event_type_118 = 2139000588;
            
            public const int event_type_119 = 2139000589;
            
            public const int event_type_12 = 2139000590;
            
            public const int event_type_120 = 2139000591;
            
            public const int event_type_121 = 2139000592;
            
            public const int event_type_122 = 2139000593;
            
            public const int event_type_123 = 2139000594;
            
            public const int event_type_124 = 2139000595;
            
            public const int event_type_125 = 2139000596;
            
            public const int event_type_126 = 2139000597;
            
            public const int event_type_13 = 2139000598;
            
            public const int event_type_14 = 2139000599;
            
            public const int event_type_15 = 2139000600;
            
            public const int event_type_16 = 2139000601;
            
            public const int event_type_17 = 2139000602;
            
            public const int event_type_17_general = 2139000603;
            
            public const int event_type_18 = 2139000604;
            
            public const int event_type_18_general = 2139000605;
            
            public const int event_type_19 = 2139000606;
            
            public const int event_type_19_general = 2139000607;
            
            public const int event_type_2 = 2139000608;
            
            public const int event_type_20 = 2139000609;
            
            public const int event_type_20_general = 2139000610;
            
            public const int event_type_21 = 2139000611;
            
            public const int event_type_21_general = 2139000612;
            
            public const int event_type_22 = 2139000613;
            
            public const int event_type_22_general = 2139000614;
            
            public const int event_type_23 = 2139000615;
            
            public const int event_type_24 = 2139000616;
            
            public const int event_type_25 = 2139000617;
            
            public const int event_type_26 = 2139000618;
            
            public const int event_type_27 = 2139000619;
            
            public const int event_type_27_general = 2139000620;
            
            public const int event_type_28 = 2139000621;
            
            public const int event_type_28_general = 2139000622;
            
            public const int event_type_29 = 2139000623;
            
            public const int event_type_29_general = 2139000624;
            
            public const int event_type_3 = 2139000625;
            
            public const int event_type_30 = 2139000626;
            
            public const int event_type_30_general = 2139000627;
            
            public const int event_type_31 = 2139000628;
            
            public const int event_type_32 = 2139000629;
            
            public const int event_type_33 = 2139000630;
            
            public const int event_type_34 = 2139000631;
            
            public const int event_type_35 = 2139000632;
            
            public const int event_type_36 = 2139000633;
            
            public const int event_type_37 = 2139000634;
            
            public const int event_type_38 = 2139000635;
            
            public const int event_type_39 = 2139000636;
            
            public const int event_type_39_general = 2139000637;
            
            public const int event_type_4 = 2139000638;
            
            public const int event_type_40 = 2139000639;
            
            public const int event_type_40_general = 2139000640;
            
            public const int event_type_41 = 2139000641;
            
            public const int event_type_41_general = 2139000642;
            
            public const int event_type_42 = 2139000643;
            
            public const int event_type_43 = 2139000644;
            
            public const int event_type_43_general = 2139000645;
            
            public const int event_type_44 = 2139000646;
            
            public const int event_type_44_general = 2139000647;
            
            public const int event_type_45 = 2139000648;
            
            public const int event_type_46 = 2139000649;
            
            public const int event_type_47 = 2139000650;
            
            public const int event_type_48 = 2139000651;
            
            public const int event_type_49 = 2139000652;
            
            public const int event_type_5 = 2139000653;
            
            public const int event_type_50 = 2139000654;
            
            public const int event_type_51 = 2139000655;
            
            public const int event_type_52 = 2139000656;
            
            public const int event_type_53 = 2139000657;
            
            public const int event_type_54 = 2139000658;
            
            public const int event_type_55 = 2139000659;
            
            public const int event_type_56 = 2139000660;
            
            public const int event_type_57 = 2139000661;
            
            public const int event_type_58 = 2139000662;
            
            public const int event_type_59 = 2139000663;
            
            public const int event_type_6 = 2139000664;
            
            public const int event_type_60 = 2139000665;
            
            public const int event_type_61 = 2139000666;
            
            public const int event_type_62 = 2139000667;
            
            public const int event_type_63 = 2139000668;
            
            public const int event_type_64 = 2139000669;
            
            public const int event_type_64_general = 2139000670;
            
            public const int event_type_65 = 2139000671;
            
            public const int event_type_65_general = 2139000672;
            
            public const int event_type_66 = 2139000673;
            
            public const int event_type_67 = 2139000674;
            
            public const int event_type_68 = 2139000675;
            
            public const int event_type_69 = 2139000676;
            
            public const int event_type_69_general = 2139000677;
            
            public const int event_type_7 = 2139000678;
            
            public const int event_type_70 = 2139000679;
            
            public const int event_type_71 = 2139000680;
            
            public const int event_type_72 = 2139000681;
            
            public const int event_type_73 = 2139000682;
            
            public const int event_type_74 = 2139000683;
            
            public const int event_type_75 = 2139000684;
            
            public const int event_type_76 = 2139000685;
            
            public const int event_type_77 = 2139000686;
            
            public const int event_type_78 = 2139000687;
            
            public const int event_type_79 = 2139000688;
            
            public const int event_type_8 = 2139000689;
            
            public const int event_type_80 = 2139000690;
            
            public const int event_type_81 = 2139000691;
            
            public const int event_type_82 = 2139000692;
            
            public const int event_type_83 = 2139000693;
            
            public const int event_type_84 = 2139000694;
            
            public const int event_type_85 = 2139000695;
            
            public const int event_type_86 = 2139000696;
            
            public const int event_type_87 = 2139000697;
            
            public const int event_type_88 = 2139000698;
            
            public const int event_type_89 = 2139000699;
            
            public const int event_type_8_general = 2139000700;
            
            public const int event_type_9 = 2139000701;
            
            public const int event_type_90 = 2139000702;
            
            public const int event_type_91 = 2139000703;
            
            public const int event_type_92 = 2139000704;
            
            public const int event_type_93 = 2139000705;
            
            public const int event_type_94 = 2139000706;
            
            public const int event_type_95 = 2139000707;
            
            public const int event_type_96 = 2139000708;
            
            public const int event_type_97 = 2139000709;
            
            public const int event_type_98 = 2139000710;
            
            public const int event_type_99 = 2139000711;
            
            public const int event_type_9_general = 2139000712;
            
            public const int event_type_unknown = 2139000713;
            
            public const int exportedevent = 2139000714;
            
            public const int exportedevent2 = 2139000715;
            
            public const int exportfailed = 2139000716;
            
            public const int fob_edit = 2139000717;
            
            public const int fsdd = 2139000718;
            
            public const int fskd = 2139000719;
            
            public const int fun_close = 2139000720;
            
            public const int fun_deposit = 2139000721;
            
            public const int fun_enrol = 2139000722;
            
            public const int fun_open = 2139000723;
            
            public const int fun_withdrawal = 2139000724;
            
            public const int help1keyisnothere = 2139000725;
            
            public const int helpkeyreservationlist = 2139000726;
            
            public const int helpstatus = 2139000727;
            
            public const int helpstatusinslot = 2139000728;
            
            public const int helpstatusoutsideabs = 2139000729;
            
            public const int hours = 2139000730;
            
            public const int importedevent = 2139000731;
            
            public const int importedevent2 = 2139000732;
            
            public const int key_table_header_name_key = 2139000733;
            
            public const int labelrestart = 2139000734;
            
            public const int language = 2139000735;
            
            public const int language1 = 2139000736;
            
            public const int lb_ProcessingFrame = 2139000737;
            
            public const int lb_Sending = 2139000738;
            
            public const int lblFastget = 2139000739;
            
            public const int lblName = 2139000740;
            
            public const int lblNo = 2139000741;
            
            public const int lblUserCredential = 2139000742;
            
            public const int lblUserGroup = 2139000743;
            
            public const int lblUserId = 2139000744;
            
            public const int lblYes = 2139000745;
            
            public const int mDaysanddateRangemustbesetp = 2139000746;
            
            public const int mRightTitle = 2139000747;
            
            public const int main_factory_reset = 2139000748;
            
            public const int main_factory_reset_date = 2139000749;
            
            public const int manual_title = 2139000750;
            
            public const int mdCRERights = 2139000751;
            
            public const int mdCredentials = 2139000752;
            
            public const int mdCredentialsTitle = 2139000753;
            
            public const int mdEncoding = 2139000754;
            
            public const int mdFactorTitle = 2139000755;
            
            public const int mdFactors = 2139000756;
            
            public const int mdIDTitle = 2139000757;
            
            public const int mdNameTitle = 2139000758;
            
            public const int mdSingleAvailable = 2139000759;
            
            public const int mdSingleUseTitle = 2139000760;
            
            public const int mdStatusTitle = 2139000761;
            
            public const int mdUserIDTitle = 2139000762;
            
            public const int mdValueTitle = 2139000763;
            
            public const int menuREADERS = 2139000764;
            
            public const int menualarmtimeline = 2139000765;
            
            public const int menuallkeys = 2139000766;
            
            public const int menuboxgroup = 2139000767;
            
            public const int message_wait = 2139000768;
            
            public const int message_waitpower = 2139000769;
            
            public const int msgAccessDoorIdFobNameExists = 2139000770;
            
            public const int msgBadFobValue = 2139000771;
            
            public const int msgBadFobValue0 = 2139000772;
            
            public const int msgScheduleDayMissing = 2139000773;
            
            public const int msgUsedFobValue = 2139000774;
            
            public const int msg_about_licence_type = 2139000775;
            
            public const int msg_database_export_error0 = 2139000776;
            
            public const int msg_database_export_ok = 2139000777;
            
            public const int msg_database_export_ok1 = 2139000778;
            
            public const int msg_database_import_alert = 2139000779;
            
            public const int msg_database_import_error0 = 2139000780;
            
            public const int msg_database_import_ok = 2139000781;
            
            public const int msg_database_import_ok1 = 2139000782;
            
            public const int msg_error_access_rights = 2139000783;
            
            public const int msg_error_login_administartor = 2139000784;
            
            public const int msg_fob_cabinet_mode = 2139000785;
            
            public const int msg_licence_file_title = 2139000786;
            
            public const int msg_modules_licence_type = 2139000787;
            
            public const int msg_no = 2139000788;
            
            public const int msg_pool_mode_RCC512_0 = 2139000789;
            
            public const int msg_pool_mode_RCC512_1 = 2139000790;
            
            public const int msg_pool_mode_RCC512_2 = 2139000791;
            
            public const int msg_pool_mode_RCC512_3 = 2139000792;
            
            public const int msg_pool_mode_RCC512_4_0 = 2139000793;
            
            public const int msg_pool_mode_RCC512_4_1 = 2139000794;
            
            public const int msg_pool_negative_mode_RCC512_0 = 2139000795;
            
            public const int msg_restart_confirm_body = 2139000796;
            
            public const int msg_restart_confirm_title = 2139000797;
            
            public const int msg_yes = 2139000798;
            
            public const int no_credential_group = 2139000799;
            
            public const int no_location = 2139000800;
            
            public const int noeventandromeda = 2139000801;
            
            public const int nofile = 2139000802;
            
            public const int none = 2139000803;
            
            public const int paczkomaty_blocked = 2139000804;
            
            public const int paczkomaty_out = 2139000805;
            
            public const int paczkomaty_system = 2139000806;
            
            public const int please_wait = 2139000807;
            
            public const int pleasewait = 2139000808;
            
            public const int pref_key_CabinetLockPolar = 2139000809;
            
            public const int pref_key_CabinetLockTime = 2139000810;
            
            public const int pref_key_FixedFobPosition = 2139000811;
            
            public const int pref_key_LicenseAccepted = 2139000812;
            
            public const int pref_key_adminpass = 2139000813;
            
            public const int pref_key_autoreportdeposittime = 2139000814;
            
            public const int pref_key_emailpass = 2139000815;
            
            public const int pref_key_racspass = 2139000816;
            
            public const int pref_key_serialnumber = 2139000817;
            
            public const int pref_key_textlogincolor = 2139000818;
            
            public const int rangefrom_bigger_than_rangeto = 2139000819;
            
            public const int report_name_box = 2139000820;
            
            public const int report_name_credential = 2139000821;
            
            public const int report_name_key = 2139000822;
            
            public const int report_name_key_gp = 2139000823;
            
            public const int report_sent_email_body = 2139000824;
            
            public const int report_title = 2139000825;
            
            public const int reservation_already_exist = 2139000826;
            
            public const int reservation_time_error = 2139000827;
            
            public const int rightname_vorhanden = 2139000828;
            
            public const int rs_general_settings = 2139000829;
            
            public const int rule0String = 2139000830;
            
            public const int rule1String = 2139000831;
            
            public const int rule2String = 2139000832;
            
            public const int rule3String = 2139000833;
            
            public const int rule4String = 2139000834;
            
            public const int rule5String = 2139000835;
            
            public const int rule6String = 2139000836;
            
            public const int rule7String = 2139000837;
            
            public const int rule8String = 2139000838;
            
            public const int rule9String = 2139000839;
            
            public const int sAddressExist = 2139000840;
            
            public const int sComplite = 2139000841;
            
            public const int sDownload = 2139000842;
            
            public const int sErrorDetect90 = 2139000843;
            
            public const int sIpConflict = 2139000844;
            
            public const int sLoading = 2139000845;
            
            public const int sPool = 2139000846;
            
            public const int sPoolIn = 2139000847;
            
            public const int sRemote = 2139000848;
            
            public const int sReuplink = 2139000849;
            
            public const int sSaturdayClosed = 2139000850;
            
            public const int sTitleLock1f2 = 2139000851;
            
            public const int sTitleLockStat = 2139000852;
            
            public const int sTitleLockStat2 = 2139000853;
            
            public const int sWait = 2139000854;
            
            public const int sZero = 2139000855;
            
            public const int servicelog = 2139000856;
            
            public const int session_expired_longer_than_x_min = 2139000857;
            
            public const int settings_activity_title = 2139000858;
            
            public const int slot_settings = 2139000859;
            
            public const int strfastgetdesc = 2139000860;
            
            public const int strnodefineright = 2139000861;
            
            public const int strusernameisindb = 2139000862;
            
            public const int tabNoBtn = 2139000863;
            
            public const int text_isinslot = 2139000864;
            
            public const int text_isnotinslot = 2139000865;
            
            public const int text_name = 2139000866;
            
            public const int text_reservation = 2139000867;
            
            public const int timemax = 2139000868;
            
            public const int title_factor_val_card = 2139000869;
            
            public const int title_factor_val_pin = 2139000870;
            
            public const int toastAccesChanged = 2139000871;
            
            public const int toastGroupIncompatible = 2139000872;
            
            public const int toast_message_incorrect_factors = 2139000873;
            
            public const int toast_message_invalid_factor_assigned_to = 2139000874;
            
            public const int toast_message_invalid_factorname = 2139000875;
            
            public const int toast_message_invalid_factorvalue = 2139000876;
            
            public const int toast_message_invalid_factorvalue1char = 2139000877;
            
            public const int toast_message_invalid_factorvalue_blank = 2139000878;
            
            public const int toast_message_invalid_read1 = 2139000879;
            
            public const int toast_no_schedules = 2139000880;
            
            public const int txt_access_point = 2139000881;
            
            public const int user_name = 2139000882;
            
            public const int users = 2139000883;
            
            public const int value = 2139000884;
            
            public const int report_column_date = 2140800000;
            
            public const int report_column_place = 2140800001;
            
            public const int report_column_event = 2140800002;
            
            public const int waitfordatabase = 2139000885;
            
            public const int working = 2139000886;
        }
        
        public class Style {
            
            public const int CustomTheme = 2131361792;
            
            public const int MainTheme = 2131361794;
            
            public const int MenuItemTextAppearance = 2131361795;
            
            public const int MyActionButtonOverflow = 2131361796;
            
            public const int ProgressDialogCustom = 2131361793;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
            public const int ThemeHoloNoActionBarFullscreen = 2139000887;
        }
        
        public class Xml {
            
            public const int general = 2131034112;
            
            public const int generalDeposit = 2131034113;
            
            public const int generalDepositDepoRelease = 2131034114;
            
            public const int generalgp = 2131034115;
            
            public const int license = 2131034116;
            
            public const int service = 2131034117;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
            public const int pref_general = 2139000888;
            
            public const int pref_general_bhp = 2139000889;
            
            public const int pref_general_bhp2 = 2139000890;
            
            public const int pref_general_gp = 2139000891;
            
            public const int preferences = 2139000892;
        }
    }
}
#pragma warning restore 1591
