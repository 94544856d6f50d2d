/*
 * Event arguments that carry a box group, an add flag and a list of selected integer ids. All
 * three are set by the constructor and can be read or replaced through properties.
 */
using System;
using System.Collections.Generic;
using keydepositor.Config;

namespace keydepositor.Activities
{
    public class BoxGroupDialogOK : EventArgs
    {
        private RACSBoxGroup _group;
        private bool _add;
        private List<int> _selected;

        public RACSBoxGroup Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public bool Add
        {
            get { return _add; }
            set { _add = value; }

        }
        public List<int> Selected
        {
            get { return _selected; }
            set { _selected = value; }

        }

        /// <summary>
        /// Stores the references as given; the list is not copied, so changes the caller later
        /// makes to it show through Selected.
        /// </summary>
        public BoxGroupDialogOK(RACSBoxGroup group, bool add, List<int> selected)

        {
            _group = group;
            _add = add;
            _selected = selected;
        }


    }
}
