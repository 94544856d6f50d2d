using System.Collections.Generic;
using keydepositor.Config;

namespace keydepositor.Controller
{
    public partial class BoxControllerStates
    {
        // Boxes holding a PIN parcel (post and instant modes).
        public List<BoxPin> _BoxPin = new List<BoxPin>();

        /// <summary>
        /// The deposit's boxes, one per bus module, counted from 0, all free. A box the database
        /// does not know yet gets a row without a name or group, so groups and names can refer to it.
        /// </summary>
        public void LoadBoxes(int count, RACSDataBase database)
        {
            _BoxUser.Clear();
            _BoxPin.Clear();
            List<long> known = database.DBGetBoxIds();
            _DepoBox = new List<DepoBox>();
            for (int i = 0; i < count; i++)
            {
                _DepoBox.Add(new DepoBox { BoxId = i });
                if (!known.Contains(i))
                    database.DBAddBoxName(i, "", 0);
            }
            BoxCount = count;
        }
    }
}
