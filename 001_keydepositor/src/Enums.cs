/*
 * Function IDs that rights are linked to (WizardAdmin grants 1 to 4), and the status values of a
 * key fob.
 */
namespace keydepositor
{    enum KeyDepoFunction
    {
        SettingsAccess = 1,
        EventLogAccess = 2,
        KeyStatusAccess = 3,
        KeyReservationAccess = 4,
        MasterAccess = 5,
        Commision = 6,
    }

    enum RACSAccessDoorKeyFobStatus
    {
        FobOK = 0,
        FobBorrow = 1,
        FobReserved = 2,
    }
}
