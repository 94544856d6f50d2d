/*
 * Renders one row per DepoBox. Each row gets a title made of the one-based box number plus any
 * names given for that box, a status colour and text taken from the BoxControllerStates singleton,
 * and an open or closed door icon. The constructor keeps only those pairs from the parallel Ids
 * and Names lists whose id matches a box in items. GetView checks states in a fixed order: a
 * BoxUser entry (orange, listing users), else a BoxPin entry (yellow, violet-red or light blue),
 * else green with no text. Once a state is found, validRows skips the later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Views;
using Android.Widget;

using keydepositor.Config;
using Android.Content;
using keydepositor.Controller;
using Android.Graphics;

namespace keydepositor.Adapters
{
    class BoxListAdapter : BaseAdapter<String>
    {
        private List<DepoBox> mItems;
        private Context mContext;
        private List<RACSUser> mUsers;
        /// <summary>
        /// Parallel to mNames: mNames[i] is a name for the box whose id is mIds[i].
        /// </summary>
        private List<Int64> mIds = new List<Int64>();
        private List<string> mNames = new List<string>();
        private List<RACSCredential> mCredentials;

        public BoxListAdapter(Context context, List<DepoBox> items, List<RACSUser> Users, List<Int64> Ids, List<string> Names, List<RACSCredential> Credentials)
        {
            mItems = items;
            mContext = context;
            mUsers = Users;

            // Names[i] can be read for every index of Ids only when Names is at least as long;
            // otherwise no names are kept and rows show the bare box number.
            if (Names.Count() >= Ids.Count())
            {
                // Pairs are appended in the order of items, and every matching index is kept, so
                // an id listed twice in Ids gives that box two names.
                foreach (DepoBox b in items)
                {
                    for (int i = 0; i < Ids.Count; i++)
                    {
                        if (b.BoxId == Ids[i])
                        {
                            mIds.Add(Ids[i]);
                            mNames.Add(Names[i]);
                        }
                    }
                }
            }

            mCredentials = Credentials;
        }

        public override int Count
        {
            // Row count follows the box list; the string indexer returns the box id as text.
            get { return mItems.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            // A recycled row is reused as is. Each branch below sets the background and the second
            // text again, so no colour or text from the row's previous box remains.
            if (row == null)
            {
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.ListItemBox, null, false);
            }

            TextView tvName = row.FindViewById<TextView>(Resource.Id.BoxName);
            TextView tv1 = row.FindViewById<TextView>(Resource.Id.BoxID);
            LinearLayout LL1 = row.FindViewById<LinearLayout>(Resource.Id.RelativeLayout1);
            ImageView iv = row.FindViewById<ImageView>(Resource.Id.imageView1);

            bool validRows = false;

            // BoxId is zero-based and shown one-based: box 0 with the name "Front" is titled "[1]
            // Front".
            string boxName = "[" + (mItems[position].BoxId + 1).ToString() + "]";
            if (mNames.Count() >= mIds.Count())
            {
                for (int i = 0; i < mIds.Count; i++)
                {
                    if (mIds[i] == mItems[position].BoxId)
                    {
                        boxName += (" " + mNames[i]);
                    }
                }
            }

            // BoxUser entries take priority; any match sets validRows, which skips the BoxPin
            // section.
            foreach (BoxUser b in BoxControllerStates.Instance._BoxUser)
            {
                if (b.BoxId == mItems[position].BoxId)
                {
                    LL1.SetBackgroundColor(Color.Orange);

                    bool empty = false;
                    bool long_name = false;
                    string users = "";
                    tvName.SetTextColor(Color.Black);
                    tv1.SetTextColor(Color.Black);
                    tv1.Text = "";
                    validRows = true;

                    foreach (RACSUser u in mUsers)
                    {
                        if (u.BoxId == b.BoxId)
                        {
                            // Names are added while the text is shorter than 60 characters. The
                            // check comes before the append, so the last name added can push the
                            // length past 60; any further users only set long_name, which adds
                            // "...".
                            if (users.Length < 60)
                            {
                                users += u.Name + "; ";
                            }
                            else
                            {
                                long_name = true;
                            }
                            empty = true;
                        }
                    }
                    // Removes the separator left after the last name.
                    if (users.EndsWith("; "))
                    {
                        users = users.Substring(0, users.Length - 2);
                    }
                    if (long_name)
                    {
                        users += "...";
                    }
                    tv1.Text = users;
                    // empty became true only if some user in mUsers has this box. If none does,
                    // the text falls back to the credential whose ID equals the BoxUser's UserId,
                    // followed by a localised suffix; the last match found wins.
                    if (!empty)
                    {
                        foreach (BoxUser bu in BoxControllerStates.Instance._BoxUser)
                        {
                            if (bu.BoxId == b.BoxId)
                            {
                                foreach (RACSCredential creds in mCredentials)
                                {
                                    if (creds.ID == bu.UserId)
                                    {
                                        tv1.Text = creds.Name + " (" + ControllerStates.Instance.apContext.GetString(Resource.String.paczkomaty_out) + ")";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!validRows)
            {
                foreach (BoxPin bp in BoxControllerStates.Instance._BoxPin)
                {
                    if (bp.BoxId == mItems[position].BoxId)
                    {
                        // Unless RCC512Paczkomatmode is set, a PIN box is yellow. It turns
                        // violet-red when PostExpire is positive and the PIN's Expire time is
                        // already past. With the mode set it is light blue.
                        if (!BoxControllerStates.Instance.RCC512Paczkomatmode)
                        {
                            LL1.SetBackgroundColor(Color.Yellow);
                            if (BoxControllerStates.Instance.PostExpire > 0)
                            {
                                if (bp.Expire < DateTime.Now)
                                {
                                    LL1.SetBackgroundColor(Color.MediumVioletRed);
                                }
                            }
                        }
                        else
                        {
                            LL1.SetBackgroundColor(Color.LightBlue);
                        }
                        tvName.SetTextColor(Color.Black);
                        tv1.SetTextColor(Color.Black);
                        validRows = true;
                        // A negative credential shows a localised system text. Otherwise the
                        // matching credential's name is shown, or a localised blocked text when no
                        // credential has that ID.
                        if (bp.Credential < 0)
                        {
                            tv1.Text = ControllerStates.Instance.apContext.GetString(Resource.String.paczkomaty_system);
                        }
                        else
                        {
                            bool found = false;
                            foreach (RACSCredential creds in mCredentials)
                            {
                                if (creds.ID == bp.Credential)
                                {
                                    found = true;
                                    tv1.Text = creds.Name;
                                }
                            }
                            if (!found)
                            {
                                tv1.Text = ControllerStates.Instance.apContext.GetString(Resource.String.paczkomaty_blocked);
                            }
                        }
                    }
                }
            }
            // A box with neither a user nor a PIN entry is shown green with an empty second line.
            if (!validRows)
            {
                LL1.SetBackgroundColor(Color.Green);
                tvName.SetTextColor(Color.Black);
                tv1.SetTextColor(Color.Black);
                tv1.Text = "";
            }

            // The icon depends only on DoorOpen, whichever state colour was chosen above.
            if (mItems[position].DoorOpen)
            {
                iv.SetImageResource(Resource.Drawable.ic_portrait_open);
            }
            else
            {
                iv.SetImageResource(Resource.Drawable.ic_portrait_closed);
            }

            tvName.Text = boxName.ToString();
            return row;
        }

        public override string this[int position]
        {
            get { return mItems[position].BoxId.ToString(); }
        }
    }
}
