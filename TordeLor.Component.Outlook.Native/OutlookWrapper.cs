/*
 * Plain data holders for Outlook address and e-mail check results, plus a dictionary wrapper for
 * use from several threads. The check classes only store what callers set through their virtual
 * properties, and OutlookCheckEmail.Clone builds a new instance field by field. RJSyncDictionary
 * forwards each call to an inner Dictionary while it holds a private lock.
 */
using System;
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Native
{
    public class OutlookCheckAddress : IOutlookCheckAddress
    {
        public OutlookCheckAddress()
        {
            
        }

        private bool valid;

        public virtual bool IsValid
        {
            get
            {
                return this.valid;
            }
            set
            {
                this.valid = value;
            }
        }

        private List<OutlookValue> values;

        public virtual IOutlookCheckAddress Clone()
        {
            return null;
        }
    }

    public class OutlookCheckEmail : IOutlookCheckEmail
    {
        public OutlookCheckEmail()
        {
            
        }

        #region IOutlookCheckEmail Members

        private string name;

        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        private string type;

        public virtual string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        private string email;

        public virtual string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
            }
        }

        private string address;

        public virtual string Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }

        private byte[] entryId;

        public virtual byte[] EntryId
        {
            get
            {
                return this.entryId;
            }
            set
            {
                this.entryId = value;
            }
        }

        private bool valid;

        public virtual bool IsValid
        {
            get
            {
                return this.valid;
            }
            set
            {
                this.valid = value;
            }
        }

        #endregion

        #region IOutlookCheckEmail Members

        /// <summary>
        /// Strings are assigned directly because they are immutable; EntryId alone goes through
        /// MAPIUtils.CloneArray rather than plain assignment.
        /// </summary>
        public virtual IOutlookCheckEmail Clone()
        {
            OutlookCheckEmail email = new OutlookCheckEmail();
            email.Name = this.Name;
            email.Type = this.Type;
            email.Email = this.Email;
            email.Address = this.Address;
            email.IsValid = this.IsValid;
            email.EntryId = MAPIUtils.CloneArray(this.EntryId);
            return email;
        }

        #endregion
    }

    public class RJSyncDictionary<TKey, TValue>
    {
        /// <summary>
        /// Private lock target that is never exposed, so only this class's methods can take this
        /// lock.
        /// </summary>
        private object syncObject;
        private Dictionary<TKey, TValue> syncDictionary;
        
        public RJSyncDictionary()
        {
            this.syncObject = new object();
            this.syncDictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Follows Dictionary rules: a duplicate key throws ArgumentException and a null key throws
        /// ArgumentNullException, both thrown inside the lock, which is still released.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (this.syncObject)
            {
                syncDictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Removing an absent key does nothing, and the bool returned by Dictionary.Remove is
        /// discarded.
        /// </summary>
        public void Remove(TKey key)
        {
            lock (this.syncObject)
            {
                syncDictionary.Remove(key);
            }
        }
        
        /// <summary>
        /// Each call takes the lock on its own, so ContainsKey followed by Add is not atomic:
        /// another thread can add the same key in between and make the Add throw.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            bool contains = false;

            lock (this.syncObject)
            {
                contains = syncDictionary.ContainsKey(key);
            }
            
            return contains;
        }

        /// <summary>
        /// value is passed by ref but forwarded as out, so on a miss the caller's variable is
        /// overwritten with default(TValue).
        /// </summary>
        public bool TryGetValue(TKey key, ref TValue value)
        {
            bool contains = false;

            lock (this.syncObject)
            {
                contains = syncDictionary.TryGetValue(key, out value);
            }

            return contains;
        }

        public void Clear()
        {
            lock (this.syncObject)
            {
                syncDictionary.Clear();
            }
        }
    }
}
