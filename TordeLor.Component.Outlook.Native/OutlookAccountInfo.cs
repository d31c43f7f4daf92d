/*
 * Holds the settings of one Outlook account as plain properties, plus three binary entry ids
 * (folder, storage and service). Each id has a CRC-64 hash that is computed lazily on first read
 * and cached. Setting an id through its property resets the cached hash to 0 so the next read
 * recomputes it. The address object is created on demand. Clone builds an independent copy whose
 * hashes are rebuilt lazily from the copied ids.
 */
using System;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public class OutlookAccountInfo : IOutlookAccountInfo
    {
        private uint _Id;
        private uint _Order;
        private OutlookAccountType _Type;
        private string _Stamp;
        private string _SendStamp;
        private string _Name;
        private string _DisplayName;
        private bool _IsExchange;
        /// <summary>
        /// The address is public and starts null. The Address getter creates it on first read, and
        /// Clone copies it only when it has been created.
        /// </summary>
        public OutlookAddress _OutlookAddress;
        public byte[] _FolderEntryId;
        /// <summary>
        /// A hash of 0 means "not computed yet". The matching entry-id setter writes 0 here, and
        /// the hash getter fills it in on the next read.
        /// </summary>
        public ulong _FolderEntryHash;
        public byte[] _StorageEntryId;
        public ulong _StorageEntryHash;
        public byte[] _ServiceEntryId;
        public ulong _ServiceEntryHash;

        /// <summary>
        /// Only the name is set here. Every other property keeps its default (0, null or false)
        /// until assigned.
        /// </summary>
        public OutlookAccountInfo(string name)
        {
            Name = name;
        }

        public virtual uint Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual uint Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        public virtual OutlookAccountType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public virtual string Stamp
        {
            get { return _Stamp; }
            set { _Stamp = value; }
        }

        public virtual string SendStamp
        {
            get { return _SendStamp; }
            set { _SendStamp = value; }
        }

        public virtual string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public virtual string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public virtual bool IsExchange
        {
            get { return _IsExchange; }
            set { _IsExchange = value; }
        }

        public virtual byte[] FolderEntryId
        {
            get { return _FolderEntryId; }
            // The cached hash is cleared together with the new id, so FolderEntryHash never
            // returns a hash of an earlier array.
            set
            {
                _FolderEntryId = value;
                _FolderEntryHash = 0UL;
            }
        }

        public virtual ulong FolderEntryHash
        {
            // The hash is computed at most once per assignment of the id. Because 0 doubles as the
            // "unset" marker, an id whose CRC-64 is 0 is recomputed on every read.
            get
            {
                if (_FolderEntryHash == 0UL)
                {
                    byte[] folderEntryId = _FolderEntryId;
                    // With no id, nothing is cached and the getter returns 0.
                    if (folderEntryId != null)
                    {
                        _FolderEntryHash = Crc64.Compute(folderEntryId);
                        return _FolderEntryHash;
                    }
                }
                return _FolderEntryHash;
            }
        }

        public virtual byte[] StorageEntryId
        {
            get { return _StorageEntryId; }
            // As with FolderEntryId, the cached storage hash is reset so StorageEntryHash
            // recomputes it from the new array.
            set
            {
                _StorageEntryId = value;
                _StorageEntryHash = 0UL;
            }
        }

        public virtual ulong StorageEntryHash
        {
            // This works the same as FolderEntryHash: it is computed lazily from _StorageEntryId
            // and is 0 while the id is null.
            get
            {
                if (_StorageEntryHash == 0UL)
                {
                    byte[] storageEntryId = _StorageEntryId;
                    if (storageEntryId != null)
                    {
                        _StorageEntryHash = Crc64.Compute(storageEntryId);
                        return _StorageEntryHash;
                    }
                }
                return _StorageEntryHash;
            }
        }

        public virtual byte[] ServiceEntryId
        {
            get { return _ServiceEntryId; }
            // As with FolderEntryId, the cached service hash is reset so ServiceEntryHash
            // recomputes it from the new array.
            set
            {
                _ServiceEntryId = value;
                _ServiceEntryHash = 0UL;
            }
        }

        public virtual ulong ServiceEntryHash
        {
            // This works the same as FolderEntryHash: it is computed lazily from _ServiceEntryId
            // and is 0 while the id is null.
            get
            {
                if (_ServiceEntryHash == 0UL)
                {
                    byte[] serviceEntryId = _ServiceEntryId;
                    if (serviceEntryId != null)
                    {
                        _ServiceEntryHash = Crc64.Compute(serviceEntryId);
                        return _ServiceEntryHash;
                    }
                }
                return _ServiceEntryHash;
            }
        }

        public virtual IOutlookAddress Address
        {
            // Reading Address never yields null, because an empty OutlookAddress is created and
            // kept on first access.
            get
            {
                if (_OutlookAddress == null)
                    _OutlookAddress = new OutlookAddress();

                return _OutlookAddress;
            }
        }

        public virtual IOutlookAccountInfo Clone()
        {
            // The ids are assigned through their setters, so the copy's hash fields start at 0 and
            // are recomputed from its own arrays on first read.
            OutlookAccountInfo newObj = new OutlookAccountInfo(Name);
            newObj.Id = Id;
            newObj.Order = Order;
            newObj.Type = Type;
            newObj.Stamp = Stamp;
            newObj.SendStamp = SendStamp;
            newObj.Name = Name;
            newObj.DisplayName = DisplayName;
            newObj.IsExchange = IsExchange;
            newObj.FolderEntryId = MAPIUtils.CloneArray(FolderEntryId);
            newObj.StorageEntryId = MAPIUtils.CloneArray(StorageEntryId);
            newObj.ServiceEntryId = MAPIUtils.CloneArray(ServiceEntryId);

            // The private field is read instead of the Address property, so cloning does not
            // create an empty address on either object. The cast requires OutlookAddress.Clone to
            // return an OutlookAddress.
            OutlookAddress outlookaddress = _OutlookAddress;
            if (outlookaddress != null)
            {
                newObj._OutlookAddress = (OutlookAddress)outlookaddress.Clone();
            }

            return newObj;
        }

        public override string ToString()
        {
            // This returns the account name and may be null if no name was given.
            return Name;
        }
    }
}
