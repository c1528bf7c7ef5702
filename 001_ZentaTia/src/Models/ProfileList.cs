/*
 * Holds a typed list along with a name and a path, both null by default. The list is created on
 * its first read, so List never returns null, and it has no setter, so callers fill it in place.
 */
using System.Collections.Generic;
using ZentaTia.Utilities;

namespace ZentaTia.Models
{
    public class ProfileList<T>
    {
        private List<T> _list;
        public ProfileList()
        {
            this.ListName = null;
            this.ListPath = null;
        }

        public string ListName { set; get; }
        public string ListPath { set; get; }
        public List<T> List
        {
            get {
                this._list = this._list ?? new List<T>();
                return this._list;
            }
        }
    }

}
