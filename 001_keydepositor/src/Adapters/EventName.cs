/*
 * Turns a numeric event type into a localised description by choosing a string resource. Each code
 * from 1 to 126 has its own resource. Some codes, checked at lookup time, switch to a "_general"
 * resource when the GeneralPurpose flag of the ControllerStates singleton is set.
 */
using keydepositor.Controller;
using System;
using System.Text;

namespace keydepositor.Adapters
{
    class EventName
    {
        /// <summary>
        /// Code n maps to the resource event_type_n; for example, 5 returns event_type_5. Strings
        /// are read from mContext's resources on every call, with nothing cached, so the current
        /// locale and the current flag value are always used. mContext is dereferenced directly in
        /// every branch.
        /// </summary>
        public static string getEventDesc(int type, Android.Content.Context mContext)
        {
            switch (type)
            {
                // Codes 1 through 7 have a single text each and ignore GeneralPurpose.
                case 1: 
                    return mContext.Resources.GetString(Resource.String.event_type_1);
                case 2:
                    return mContext.Resources.GetString(Resource.String.event_type_2);
                case 3:
                    return mContext.Resources.GetString(Resource.String.event_type_3);
                case 4:
                    return mContext.Resources.GetString(Resource.String.event_type_4);
                case 5:
                    return mContext.Resources.GetString(Resource.String.event_type_5);
                case 6:
                    return mContext.Resources.GetString(Resource.String.event_type_6);
                case 7:
                    return mContext.Resources.GetString(Resource.String.event_type_7);
                case 8:
                    // GeneralPurpose is read again on every call, so changing it takes effect on
                    // the next lookup. With the flag false, type 8 returns event_type_8; with it
                    // true, it returns event_type_8_general.
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_8);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_8_general);
                    }
                // Type 9 follows the same two-way rule as 8.
                case 9:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_9);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_9_general);
                    }
                // Codes 10 through 16 have one text each, whatever GeneralPurpose holds.
                case 10:
                    return mContext.Resources.GetString(Resource.String.event_type_10);
                case 11:
                    return mContext.Resources.GetString(Resource.String.event_type_11);
                case 12:
                    return mContext.Resources.GetString(Resource.String.event_type_12);
                case 13:
                    return mContext.Resources.GetString(Resource.String.event_type_13);
                case 14:
                    return mContext.Resources.GetString(Resource.String.event_type_14);
                case 15:
                    return mContext.Resources.GetString(Resource.String.event_type_15);
                case 16:
                    return mContext.Resources.GetString(Resource.String.event_type_16);
                // Codes 17 through 22 each have a plain and a "_general" variant, chosen by
                // GeneralPurpose.
                case 17:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_17);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_17_general);
                    }
                case 18:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_18);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_18_general);
                    }
                case 19:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_19);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_19_general);
                    }
                case 20:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_20);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_20_general);
                    }
                case 21:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_21);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_21_general);
                    }
                case 22:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_22);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_22_general);
                    }
                // Codes 23 through 26 have one text each.
                case 23:
                    return mContext.Resources.GetString(Resource.String.event_type_23);
                case 24:
                    return mContext.Resources.GetString(Resource.String.event_type_24);
                case 25:
                    return mContext.Resources.GetString(Resource.String.event_type_25);
                case 26:
                    return mContext.Resources.GetString(Resource.String.event_type_26);
                // Codes 27 through 30 each switch to a "_general" variant when GeneralPurpose is
                // set.
                case 27:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_27);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_27_general);
                    }
                case 28:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_28);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_28_general);
                    }
                case 29:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_29);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_29_general);
                    }
                case 30:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_30);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_30_general);
                    }
                // Codes 31 through 38 have one text each.
                case 31:
                    return mContext.Resources.GetString(Resource.String.event_type_31);
                case 32:
                    return mContext.Resources.GetString(Resource.String.event_type_32);
                case 33:
                    return mContext.Resources.GetString(Resource.String.event_type_33);
                case 34:
                    return mContext.Resources.GetString(Resource.String.event_type_34);
                case 35:
                    return mContext.Resources.GetString(Resource.String.event_type_35);
                case 36:
                    return mContext.Resources.GetString(Resource.String.event_type_36);
                case 37:
                    return mContext.Resources.GetString(Resource.String.event_type_37);
                case 38:
                    return mContext.Resources.GetString(Resource.String.event_type_38);
                // Codes 39 through 41 each have a "_general" variant chosen by GeneralPurpose.
                case 39:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_39);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_39_general);
                    }
                case 40:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_40);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_40_general);
                    }
                case 41:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_41);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_41_general);
                    }
                // Code 42 has a single text, although the codes on either side of it have
                // variants.
                case 42:
                    return mContext.Resources.GetString(Resource.String.event_type_42);
                // Codes 43 and 44 each switch to a "_general" variant when GeneralPurpose is set.
                case 43:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_43);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_43_general);
                    }
                case 44:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_44);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_44_general);
                    }
                // Codes 45 through 63 have one text each.
                case 45:
                    return mContext.Resources.GetString(Resource.String.event_type_45);
                case 46:
                    return mContext.Resources.GetString(Resource.String.event_type_46);
                case 47:
                    return mContext.Resources.GetString(Resource.String.event_type_47);
                case 48:
                    return mContext.Resources.GetString(Resource.String.event_type_48);
                case 49:
                    return mContext.Resources.GetString(Resource.String.event_type_49);
                case 50:
                    return mContext.Resources.GetString(Resource.String.event_type_50);
                case 51:
                    return mContext.Resources.GetString(Resource.String.event_type_51);
                case 52:
                    return mContext.Resources.GetString(Resource.String.event_type_52);
                case 53:
                    return mContext.Resources.GetString(Resource.String.event_type_53);
                case 54:
                    return mContext.Resources.GetString(Resource.String.event_type_54);
                case 55:
                    return mContext.Resources.GetString(Resource.String.event_type_55);
                case 56:
                    return mContext.Resources.GetString(Resource.String.event_type_56);
                case 57:
                    return mContext.Resources.GetString(Resource.String.event_type_57);
                case 58:
                    return mContext.Resources.GetString(Resource.String.event_type_58);
                case 59:
                    return mContext.Resources.GetString(Resource.String.event_type_59);
                case 60:
                    return mContext.Resources.GetString(Resource.String.event_type_60);
                case 61:
                    return mContext.Resources.GetString(Resource.String.event_type_61);
                case 62:
                    return mContext.Resources.GetString(Resource.String.event_type_62);
                case 63:
                    return mContext.Resources.GetString(Resource.String.event_type_63);
                // Codes 64 and 65 each have a "_general" variant chosen by GeneralPurpose.
                case 64:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_64);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_64_general);
                    }
                case 65:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_65);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_65_general);
                    }
                // Codes 66 through 68 have one text each.
                case 66:
                    return mContext.Resources.GetString(Resource.String.event_type_66);
                case 67:
                    return mContext.Resources.GetString(Resource.String.event_type_67);
                case 68:
                    return mContext.Resources.GetString(Resource.String.event_type_68);
                // Code 69 is the highest code with a "_general" variant; every code above it has a
                // single text.
                case 69:
                    if (!ControllerStates.Instance.GeneralPurpose)
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_69);
                    }
                    else
                    {
                        return mContext.Resources.GetString(Resource.String.event_type_69_general);
                    }
                // Codes 70 through 126 have one text each, independent of GeneralPurpose.
                case 70:
                    return mContext.Resources.GetString(Resource.String.event_type_70);
                case 71:
                    return mContext.Resources.GetString(Resource.String.event_type_71);
                case 72:
                    return mContext.Resources.GetString(Resource.String.event_type_72);
                case 73:
                    return mContext.Resources.GetString(Resource.String.event_type_73);
                case 74:
                    return mContext.Resources.GetString(Resource.String.event_type_74);
                case 75:
                    return mContext.Resources.GetString(Resource.String.event_type_75);
                case 76:
                    return mContext.Resources.GetString(Resource.String.event_type_76);
                case 77:
                    return mContext.Resources.GetString(Resource.String.event_type_77);
                case 78:
                    return mContext.Resources.GetString(Resource.String.event_type_78);
                case 79:
                    return mContext.Resources.GetString(Resource.String.event_type_79);
                case 80:
                    return mContext.Resources.GetString(Resource.String.event_type_80);
                case 81:
                    return mContext.Resources.GetString(Resource.String.event_type_81);
                case 82:
                    return mContext.Resources.GetString(Resource.String.event_type_82);
                case 83:
                    return mContext.Resources.GetString(Resource.String.event_type_83);
                case 84:
                    return mContext.Resources.GetString(Resource.String.event_type_84);
                case 85:
                    return mContext.Resources.GetString(Resource.String.event_type_85);
                case 86:
                    return mContext.Resources.GetString(Resource.String.event_type_86);
                case 87:
                    return mContext.Resources.GetString(Resource.String.event_type_87);
                case 88:
                    return mContext.Resources.GetString(Resource.String.event_type_88);
                case 89:
                    return mContext.Resources.GetString(Resource.String.event_type_89);
                case 90:
                    return mContext.Resources.GetString(Resource.String.event_type_90);
                case 91:
                    return mContext.Resources.GetString(Resource.String.event_type_91);
                case 92:
                    return mContext.Resources.GetString(Resource.String.event_type_92);
                case 93:
                    return mContext.Resources.GetString(Resource.String.event_type_93);
                case 94:
                    return mContext.Resources.GetString(Resource.String.event_type_94);
                case 95:
                    return mContext.Resources.GetString(Resource.String.event_type_95);
                case 96:
                    return mContext.Resources.GetString(Resource.String.event_type_96);
                case 97:
                    return mContext.Resources.GetString(Resource.String.event_type_97);
                case 98:
                    return mContext.Resources.GetString(Resource.String.event_type_98);
                case 99:
                    return mContext.Resources.GetString(Resource.String.event_type_99);
                case 100:
                    return mContext.Resources.GetString(Resource.String.event_type_100);
                case 101:
                    return mContext.Resources.GetString(Resource.String.event_type_101);
                case 102:
                    return mContext.Resources.GetString(Resource.String.event_type_102);
                case 103:
                    return mContext.Resources.GetString(Resource.String.event_type_103);
                case 104:
                    return mContext.Resources.GetString(Resource.String.event_type_104);
                case 105:
                    return mContext.Resources.GetString(Resource.String.event_type_105);
                case 106:
                    return mContext.Resources.GetString(Resource.String.event_type_106);
                case 107:
                    return mContext.Resources.GetString(Resource.String.event_type_107);
                case 108:
                    return mContext.Resources.GetString(Resource.String.event_type_108);
                case 109:
                    return mContext.Resources.GetString(Resource.String.event_type_109);
                case 110:
                    return mContext.Resources.GetString(Resource.String.event_type_110);
                case 111:
                    return mContext.Resources.GetString(Resource.String.event_type_111);
                case 112:
                    return mContext.Resources.GetString(Resource.String.event_type_112);
                case 113:
                    return mContext.Resources.GetString(Resource.String.event_type_113);
                case 114:
                    return mContext.Resources.GetString(Resource.String.event_type_114);
                case 115:
                    return mContext.Resources.GetString(Resource.String.event_type_115);
                case 116:
                    return mContext.Resources.GetString(Resource.String.event_type_116);
                case 117:
                    return mContext.Resources.GetString(Resource.String.event_type_117);
                case 118:
                    return mContext.Resources.GetString(Resource.String.event_type_118);
                case 119:
                    return mContext.Resources.GetString(Resource.String.event_type_119);
                case 120:
                    return mContext.Resources.GetString(Resource.String.event_type_120);
                case 121:
                    return mContext.Resources.GetString(Resource.String.event_type_121);
                case 122:
                    return mContext.Resources.GetString(Resource.String.event_type_122);
                case 123:
                    return mContext.Resources.GetString(Resource.String.event_type_123);
                case 124:
                    return mContext.Resources.GetString(Resource.String.event_type_124);
                case 125:
                    return mContext.Resources.GetString(Resource.String.event_type_125);
                case 126:
                    return mContext.Resources.GetString(Resource.String.event_type_126);
                // Any other value, including 0, negative numbers and anything above 126, returns
                // the shared unknown-event text instead of failing.
                default:
                    return mContext.Resources.GetString(Resource.String.event_type_unknown);
            }
        }
    }
}
