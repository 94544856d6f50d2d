/*
 * Service screen for exercising the key slot hardware. The colour, open and close buttons each
 * queue one named command frame on the shared KeySlotBus list and then raise its send flag. The
 * CommState button walks every slot on a thread-pool thread, queuing one frame per slot behind a
 * progress dialog. The state button lists each slot's latch state from ControllerStates. Frames
 * reach the bus only through mFrameToSendList under its lock, with mFrameToSend set after the add.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Threading;
using Android.Util;
using System.Xml.Serialization;
using Android.Content.Res;
using Android.Graphics;
using Android.Preferences;


namespace keydepositor
{
	[Activity (Label = "ServiceActivity")]			
	public class ServiceActivity : Activity
	{

		BaseUserInterface _ui;

		private ProgressDialog progress;

		private Button openB;

		private Button closeB;

		private Button redB;

		private Button greenB;

		private Button blueB;

		private Button orangeB;

		private Button stateB;

		private Button CommStateB;

		private TextView textTV;

		int Id;

		EPSOcomm.ValnerioFrameObj fr;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			this.SetContentView (Resource.Layout.service);

			_ui = new BaseUserInterface ();

			openB = FindViewById<Button> (Resource.Id.OpenButton1);
			closeB= FindViewById<Button> (Resource.Id.CloseButton2);
			redB= FindViewById<Button> (Resource.Id.RedButton3);
			greenB= FindViewById<Button> (Resource.Id.GreenButton4);
			blueB= FindViewById<Button> (Resource.Id.BlueButton5);
			orangeB= FindViewById<Button> (Resource.Id.OrangeButton6);
			stateB= FindViewById<Button> (Resource.Id.StateButton7);
			textTV = this.FindViewById<TextView> (Resource.Id.textView8);
			CommStateB = FindViewById<Button> (Resource.Id.CommState);


			CommStateB.Click+= delegate(object a, EventArgs b) {
				
				progress = ProgressDialog.Show(this, GetString(Resource.String.lb_ProcessingFrame), GetString(Resource.String.lb_Sending), false);

				ThreadPool.QueueUserWorkItem (o => seq());

			};

			redB.Click+= delegate(object a, EventArgs b) {
				serviceSend( "TestRed");
			};
			greenB.Click+= delegate(object a, EventArgs b) {
				serviceSend( "TestGreen");
			};
			blueB.Click+= delegate(object a, EventArgs b) {
				serviceSend( "TestBlue");
			};
			orangeB.Click+= delegate(object a, EventArgs b) {
				serviceSend( "TestOrange");
			};
			openB.Click+= delegate(object a, EventArgs b) {
				serviceSend( "KeySlotOpen");
			};
			closeB.Click+= delegate(object a, EventArgs b) {
				serviceSend( "KeySlotClose");
			};
			stateB.Click+= delegate(object a, EventArgs b) {
				string states = "";
				string statetext = "";
				foreach(KeySlot slot in ControllerStates.Instance._slots){
					if(slot.LatchState){
						statetext = "Open";
					}else{
						statetext = "Close";
					}
					states = states+ "\n" +  slot.HumanId.ToString() + ": "+statetext;
				}
				_ui.ShowDialog( this, states, "", false, "OK", () => { });	
			};
		}

		private void seq(){
			foreach (int slotIn in ControllerStates.Instance.SlotList){
				// Packs the slot number's last two decimal digits into one byte, with the tens
				// digit in the high nibble. For example, slot 203 gives 3 + (2 << 4) = 35 (0x23).
				Id = ((slotIn % 100) & 0xF) + (((slotIn / 100) & 0xF) << 4);
				fr = new EPSOcomm.ValnerioFrameObj (Id, slotIn, 1, 0, Const485.VALNERIO485SVEnum ("TestGreenAdr"));
				Android.Util.Log.Debug("#########","serviceSend2" + Id );
				// A set list-lock flag causes a single 30 ms pause, not a wait loop. The lock
				// statement below still guards the add.
				if (KeySlotBus.Instance.mFrameToSendListLock) {
					System.Threading.Thread.Sleep (30);
				}
				lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add (fr);
				Android.Util.Log.Debug("#########","serviceSend2" + Id);
				KeySlotBus.Instance.mFrameToSend = true;
				// Paces the frames 200 ms apart. The progress dialog is dismissed through
				// RunOnUiThread because this loop runs on a pool thread.
				Thread.Sleep (200);
			}
			RunOnUiThread (() => {	progress.Dismiss (); });
		}

		void serviceSend2(string param){
			// Every command uses the same fixed address values. The frame is queued before the
			// flag is set, and the 250 ms sleep runs on the UI thread that handled the click.
			fr = new EPSOcomm.ValnerioFrameObj (255, 1515, 1, 0, Const485.VALNERIO485SVEnum (param));
			if (KeySlotBus.Instance.mFrameToSendListLock) {
				System.Threading.Thread.Sleep (30);
			}
			lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add (fr);
			Thread.Sleep(250);
			KeySlotBus.Instance.mFrameToSend = true;
		}
		void serviceSend( string param){

			serviceSend2 (param);

		}
	}
}
