/*
 * A dialog lists key names. Choosing one finds the slot that holds that key, queues frames to open
 * the slot and light its LED, and remembers the slot. The button queues close and LED-off frames
 * for every remembered slot, then dismisses the dialog. All frames go through the shared
 * KeySlotBus.Instance: each is added to mFrameToSendList under a lock, and raising mFrameToSend
 * afterwards marks the list as ready to send. The item handler checks mFrameSending first and
 * waits while a send is under way.
 */
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using EPSOcomm;

namespace keydepositor
{
    public class GetKeyDialog : DialogFragment
    {
        private Button mButton;
        private ListView mListView;
        private BaseUserInterface _ui;

        private List<string> MainList;
        private List<long> MainIdList;
        // The slots opened for the keys chosen, which the button closes again.
        private List<KeySlot> mSlots = new List<KeySlot>();

        /// <summary>
        /// The row position chosen in mListClick indexes MainIdList, so both lists must be in the
        /// same order and MainIdList must be at least as long as MainList.
        /// </summary>
        public GetKeyDialog(List<string> mainlist, List<long> mainidlist)
        {
            MainList = mainlist;
            MainIdList = mainidlist;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(2130968617, container, false);
            _ui = new BaseUserInterface();
            mButton = view.FindViewById<Button>(2131492989);
            mListView = view.FindViewById<ListView>(2131492872);
            // A tap outside the dialog does not cancel it, so it cannot bypass the button that
            // closes the opened slots.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            UpdateList();
            mButton.Click += mButtonClick;
            mListView.ItemClick += mListClick;

            return view;
        }

        private void mButtonClick(object sender, System.EventArgs e)
        {
            ValnerioFrameObj valnerioFrameObj;
            // Each slot opened is closed before its LED is switched off, and all frames are queued
            // before mFrameToSend is raised.
            foreach (KeySlot slot in mSlots)
            {
                valnerioFrameObj = new ValnerioFrameObj(slot.Id, slot.HumanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotClose"));
                // If mFrameToSendListLock is raised, this pauses once for 30 ms and then goes on
                // to take the lock; it does not loop until the flag clears.
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(valnerioFrameObj);

                valnerioFrameObj = new ValnerioFrameObj(slot.Id, slot.HumanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOff"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(valnerioFrameObj);
            }


            // Raised only after the frames are in the list, so they are sent together; Dismiss
            // follows, once the frames are queued.
            KeySlotBus.Instance.mFrameToSend = true;
            Dismiss();
        }

        private void mListClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The slot that holds the chosen key: its fixed position in fixed-position mode, else
            // the slot whose CDI holds its fob value. A key in no slot opens nothing.
            RACSAccessDoorKeyFob fob = LoginActivity._database.DBGetAccessDoorKeyFob(MainIdList[e.Position]);
            KeySlot slot = ControllerStates.Instance._slots.FirstOrDefault(s => ControllerStates.Instance.FobFixedId ? s.HumanId == fob.ValnerioId : ControllerStates.FobValue(s.CDI) == fob.FobValue);
            if (slot == null)
                return;
            // The slot is remembered before any frame is queued, so the button closes it even if
            // the wait below gives up. Choosing the same row twice adds the slot twice, and its
            // close frames are then queued twice.
            mSlots.Add(slot);
            int count = 0;
            // While mFrameSending is set, each pass sleeps 100 ms, for at most four passes (about
            // 400 ms). If sending is still flagged after the fourth pass, the loop stops without
            // queueing. When sending is clear, the open and LED-on frames are queued and
            // mFrameToSend is raised.
            do
            {
                if (!KeySlotBus.Instance.mFrameSending)
                {
                    ValnerioFrameObj valnerioFrameObj;
                    valnerioFrameObj = new ValnerioFrameObj(slot.Id, slot.HumanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotOpen"));
                    if (KeySlotBus.Instance.mFrameToSendListLock)
                    {
                        Thread.Sleep(30);
                    }
                    lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(valnerioFrameObj);
                    valnerioFrameObj = new ValnerioFrameObj(slot.Id, slot.HumanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOn"));
                    if (KeySlotBus.Instance.mFrameToSendListLock)
                    {
                        Thread.Sleep(30);
                    }
                    lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(valnerioFrameObj);
                    KeySlotBus.Instance.mFrameToSend = true;
                }
                else
                {
                    Thread.Sleep(100);
                    count++;
                }
            }
            while (KeySlotBus.Instance.mFrameSending && count < 4);
        }

        private void UpdateList()
        {
            var kl = new UserListAdapter(Activity.BaseContext, MainList);
            mListView.Adapter = kl;
        }
    }
}
