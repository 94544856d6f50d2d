using System.Collections.Generic;
using System.Linq;

namespace keydepositor
{
    public partial class ControllerStates
    {
        /// <summary>
        /// The key numbers (see FobHumanId) of the SlotList positions that no fob holds as its
        /// fixed position, in SlotList order.
        /// </summary>
        public List<string> UnUsedFobIdsList()
        {
            return UnUsedFobIdsList(0);
        }

        /// <summary>
        /// As UnUsedFobIdsList(), but the position ownId, held by the fob being edited, stays
        /// offered.
        /// </summary>
        public List<string> UnUsedFobIdsList(int ownId)
        {
            List<int> used = LoginActivity._database.DBGetAccessDoorKeyFobs().Select(f => f.ValnerioId).Where(id => id != ownId).ToList();
            return SlotList.Where(s => !used.Contains(s)).Select(s => FobHumanId(s)).ToList();
        }
    }
}
