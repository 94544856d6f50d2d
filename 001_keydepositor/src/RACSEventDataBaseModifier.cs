/*
 * Maps each RACSEventDataBaseModifierCode to the name of the event database file, one of its
 * tables or one of their columns. RACSEventDataBase.EventType gives fixed numbers to four event
 * types. GetName covers every code it knows with one switch case.
 */
namespace keydepositor
{
    /// <summary>
    /// Names of the event database, its tables and columns, as RACSDataBaseModifier names those of
    /// the main database.
    /// </summary>
    public static class RACSEventDataBaseModifier
    {
        /// <summary>
        /// Each case returns at once, so the order of the cases does not matter and the switch
        /// never falls through between codes.
        /// </summary>
        public static string GetName(RACSEventDataBaseModifierCode r)
        {
            switch (r)
            {
                // This is the only code that names the database file; every other code names a
                // table or a column.
                case RACSEventDataBaseModifierCode.eventdatabasename: return "RACSEvent.db";
                case RACSEventDataBaseModifierCode.TableEvent: return "EventTable";
                case RACSEventDataBaseModifierCode.TableEventId: return "EventId";
                case RACSEventDataBaseModifierCode.TableEventType: return "EventType";
                case RACSEventDataBaseModifierCode.TableEventDate: return "EventDate";
                case RACSEventDataBaseModifierCode.TableEventLocalization: return "EventLocalization";
                case RACSEventDataBaseModifierCode.TableEventCred: return "EventCred";
                case RACSEventDataBaseModifierCode.TableEventFobid: return "EventFobid";
                case RACSEventDataBaseModifierCode.TableEventValue: return "EventValue";
                case RACSEventDataBaseModifierCode.TableEventConfirmed: return "EventConfirmed";
                case RACSEventDataBaseModifierCode.TableEventSended: return "EventSended";
                case RACSEventDataBaseModifierCode.TableEventSourceType: return "EventSourceType";
                case RACSEventDataBaseModifierCode.TableEventPhoto: return "EventPhoto";
                // The codes from here to TableInstantCredential name InstantTable and its columns.
                // The TableEventBox and TableEventPIN codes therefore return "InstantBox" and
                // "InstantPIN", which are InstantTable columns, not EventTable columns.
                case RACSEventDataBaseModifierCode.TableInstant: return "InstantTable";
                case RACSEventDataBaseModifierCode.TableEventBox: return "InstantBox";
                case RACSEventDataBaseModifierCode.TableEventPIN: return "InstantPIN";
                case RACSEventDataBaseModifierCode.TableInstantCredential: return "InstantCredential";
                // The codes from here to TableMailSended name MailTable and its columns.
                case RACSEventDataBaseModifierCode.TableMail: return "MailTable";
                case RACSEventDataBaseModifierCode.TableMailId: return "MailId";
                case RACSEventDataBaseModifierCode.TableMailDate: return "MailDate";
                case RACSEventDataBaseModifierCode.TableMailPin: return "MailPin";
                case RACSEventDataBaseModifierCode.TableMailCredId: return "MailCredId";
                case RACSEventDataBaseModifierCode.TableMailQr: return "MailQr";
                case RACSEventDataBaseModifierCode.TableMailQrFile: return "MailQrFile";
                case RACSEventDataBaseModifierCode.TableMailSended: return "MailSended";
            }
            // Any code without a case gets an empty string, not an exception, so a caller building
            // SQL from it gets an empty name.
            return "";
        }
    }

    public partial class RACSEventDataBase
    {
        /// <summary>
        /// Event types the REST API logs. The code names them only; the numbers are chosen among
        /// the types EventName describes.
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// The values are explicit, so adding or reordering members does not change a member's
            /// number.
            /// </summary>
            DEV_OFFICE_STATE_ON = 123,
            DEV_OFFICE_STATE_OFF = 124,
            CONFIG_KEY_SLOT_OPEN = 125,
            CONFIG_KEY_SLOT_CLOSE = 126
        }
    }
}
