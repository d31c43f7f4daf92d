/*
 * Holds one MAPI property's value in memory, keyed by a tag whose low 16 bits give the value type:
 * 8-bit or Unicode string, binary, or 32-bit long. Values enter through the typed Init overloads,
 * which check the type, store the value, raise OnAfterSet and mark the property initialized. Set
 * does the same and also marks it dirty. The Get methods load lazily from the parent container's
 * native IMAPIProp through an Init overload that takes that pointer, then raise OnAfterGet and
 * return the cached field. The Change methods swap a cached value without raising events or
 * touching either flag, and CopyTo and Clone move values between property objects.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookProperty : IOutlookProperty
    {
        public delegate void PropertyEventHandler(OutlookProperty prop);

        public event PropertyEventHandler OnAfterSet;
        public event PropertyEventHandler OnAfterGet;

        /// <summary>
        /// _IsChanged backs IsDirty and is set only by the Set methods. _IsGetted backs
        /// IsInitialized and is set by the typed Init methods after the value is stored.
        /// </summary>
        bool _IsChanged;
        bool _IsGetted;

        // MAPI property tag
        private uint _Tag;

        // MAPI last error
        int _last_Error;

        /// <summary>
        /// Value caches. Only the field that matches the tag's type is meaningful; the others keep
        /// whatever they last held.
        /// </summary>
        string _String;
        byte[] _Binary;
        bool _Boolean;
        int _Long;

        // Constructor
        public OutlookProperty(uint tag)
        {
            Tag = tag;
        }

        //=================================================================
        // Обработка событий
        protected void raise_OnAfterSet(OutlookProperty value0)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a call on null.
            var h = OnAfterSet;
            if (h != null)
            {
                h(value0);
            }
        }

        protected void raise_OnAfterGet(OutlookProperty value0)
        {
            var h = OnAfterGet;
            if (h != null)
            {
                h(value0);
            }
        }

        /// <summary>
        /// Есть ли изменения
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                return _IsChanged;
            }
            set
            {
                _IsChanged = value;
            }
        }

        /// <summary>
        /// Выполнена ли инициализация
        /// </summary>
        public virtual bool IsInitialized
        {
            get
            {
                return _IsGetted;
            }
            set
            {
                _IsGetted = value;
            }
        }

        /// <summary>
        /// MAPI property tag
        /// </summary>
        public virtual uint Tag
        {
            get { return _Tag; }
            // Changing the tag does not clear the cached values; later type checks and IsEmpty
            // simply use the new type.
            set { _Tag = value; }
        }

        /// <summary>
        /// Последняя ошибка при загрузке-сохранении
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return _last_Error;
            }
            set
            {
                _last_Error = value;
            }
        }

        /// <summary>
        /// Is value empty?
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                // Strings and binaries count as empty when their field is null, even after an Init
                // with null has set IsInitialized. Long and any other type count as empty only
                // until the property is initialized.
                switch (Tag & 0xFFFF)
                {
                    //  MAPI: property type is an 8-bit character string.
                    case MAPITypeId.PT_STRING8:
                    //  MAPI: property type is a wide character string (Unicode).
                    case MAPITypeId.PT_UNICODE:

                        return (_String == null);

                    //  MAPI: property is a binary array.
                    case MAPITypeId.PT_BINARY:

                        return (_Binary == null);

                    //  MAPI: property type is a 32-bit signed integer.
                    case MAPITypeId.PT_LONG:

                        return (!IsInitialized);
                }

                return !IsInitialized;
            }
        }

        /// <summary>
        /// Получить уже загруженную строку
        /// </summary>
        public virtual string CurrentString
        {
            get
            {
                return _String;
            }
        }

        /// <summary>
        /// Получить уже загруженное значение
        /// </summary>
        public virtual int CurrentLong
        {
            get
            {
                return _Long;
            }
        }

        /// <summary>
        /// Получить уже загруженные данные
        /// </summary>
        public virtual byte[] CurrentBinary
        {
            get
            {
                return _Binary;
            }
        }

        #region Set
        /// <summary>
        /// Задать бинарное значение свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Set(byte[] value)
        {
            // Init runs first, so a type mismatch throws before IsDirty is set. Loading through
            // Init alone leaves IsDirty unchanged, which keeps loaded values apart from edited
            // ones.
            Init(value);

            IsDirty = true;
        }

        /// <summary>
        /// Задать LONG значение свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Set(int value)
        {
            Init(value);

            IsDirty = true;
        }

        /// <summary>
        /// Задать строковое значение свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Set(string value)
        {
            Init(value);

            IsDirty = true;
        }
        #endregion

        #region Init
        /// <summary>
        /// Инициализация значения свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Init(IOutlookProperty value)
        {
            // Dispatch uses the source's type, not this property's type. For example, copying a
            // PT_LONG source into a binary-tagged property calls Init(int), which throws "Invalid
            // long property". A null source or a zero tag is ignored without error.
            if (value == null || value.Tag == 0)
            {
                return;
            }

            switch (value.Tag & 0xFFFF)
            {
                // MAPI: binary property
                case MAPITypeId.PT_BINARY:

                    Init(value.CurrentBinary);
                    break;

                // MAPI: long property
                case MAPITypeId.PT_LONG:

                    Init(value.CurrentLong);
                    break;

                //  MAPI: string property
                case MAPITypeId.PT_STRING8:
                case MAPITypeId.PT_UNICODE:

                    Init(value.CurrentString);
                    break;

                default:
                    throw new Exception("Not supported property value type");
            }
        }

        /// <summary>
        /// Инициализация значения свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Init(byte[] value)
        {
            // The tag check comes before any assignment, so a wrong-typed call leaves the stored
            // value and flags as they were.
            if ((Tag & 0xFFFF) != MAPITypeId.PT_BINARY)
            {
                throw new Exception("RJMAPIProperty: Invalid binary property");
            }

            _Binary = MAPIUtils.CloneArray(value);

            // OnAfterSet is raised before IsInitialized is set, so on a first initialization the
            // handlers still see IsInitialized as false.
            if (OnAfterSet != null)
            {
                OnAfterSet(this);
            }

            IsInitialized = true;
        }

        /// <summary>
        /// Инициализация значения свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Init(int value)
        {
            if ((Tag & 0xFFFF) != MAPITypeId.PT_LONG)
            {
                throw new Exception("RJMAPIProperty: Invalid long property");
            }

            _Long = value;

            if (OnAfterSet != null)
            {
                OnAfterSet(this);
            }

            IsInitialized = true;
        }

        /// <summary>
        /// Инициализация значения свойства
        /// </summary>
        /// <param name="value">Значение</param>
        public virtual void Init(string value)
        {
            if (((Tag & 0xFFFF) != MAPITypeId.PT_STRING8) && ((Tag & 0xFFFF) != MAPITypeId.PT_UNICODE))
            {
                throw new Exception("RJMAPIProperty: Invalid string property");
            }

            _String = value;

            if (OnAfterSet != null)
            {
                OnAfterSet(this);
            }

            IsInitialized = true;
        }
        #endregion

        #region Get
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "mapi")]
        /// <summary>
        /// Получить string-свойство
        /// </summary>
        /// <param name="parent">Объект</param>
        /// <returns>Результат</returns>
        public virtual unsafe string GetString(IOutlookPropertyContainer parent)
        {
            // The parent is read only when nothing is cached yet. Otherwise the cached value is
            // returned as is. The cast means a parent of any other IOutlookPropertyContainer type
            // throws InvalidCastException. If GetNative returns null, the type check is skipped
            // and the cached value (possibly null) is returned.
            if (IsInitialized == false && parent != null)
            {
                IMAPIProp* mapi = ((OutlookPropertyContainer)parent).GetNative();

                if (mapi != null)
                {
                    if (((Tag & 0xFFFF) != MAPITypeId.PT_STRING8) && ((Tag & 0xFFFF) != MAPITypeId.PT_UNICODE))
                    {
                        throw new Exception("RJMAPIProperty: Invalid string property");
                    }

                    Init(mapi);

                    // A string loaded from the parent is never left null, so IsEmpty reports false
                    // after a successful load even when nothing was read. Strings set through Init
                    // or Set can still be null.
                    if (_String == null)
                    {
                        _String = string.Empty;
                    }
                }
            }

            // OnAfterGet is raised on every call, whether the value came from the cache or was
            // just loaded.
            if (OnAfterGet != null)
            {
                OnAfterGet(this);
            }

            return _String;
        }

        /// <summary>
        /// Сменить текущую string-ую строку
        /// </summary>
        /// <param name="value">Значение</param>
        /// <returns>Результат</returns>
        public virtual string ChangeCurrentString(string value)
        {
            // Swaps the cached string and returns the old one without raising events or changing
            // IsDirty or IsInitialized, and it does no tag type check.
            string r = _String;
            _String = value;
            return r;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "mapi")]
        /// <summary>
        /// Получить long-свойство
        /// </summary>
        /// <param name="parent">Объект</param>
        /// <returns>Результат</returns>
        public virtual unsafe int GetLong(IOutlookPropertyContainer parent)
        {
            if (IsInitialized == false && parent != null)
            {
                // Same lazy-load rules as GetString. A long that is never loaded keeps the default
                // 0, and unlike strings there is no empty substitute.
                IMAPIProp* mapi = ((OutlookPropertyContainer)parent).GetNative();

                if (mapi != null)
                {
                    if ((Tag & 0xFFFF) != MAPITypeId.PT_LONG)
                    {
                        throw new Exception("RJMAPIProperty: Invalid long property");
                    }

                    Init(mapi);
                }
            }

            if (OnAfterGet != null)
            {
                OnAfterGet(this);
            }
            
            return _Long;
        }

        /// <summary>
        /// Сменить текущую long строку
        /// </summary>
        /// <param name="value">Значение</param>
        /// <returns>Результат</returns>
        public virtual int ChangeCurrentLong(int value)
        {
            int r = _Long;
            _Long = value;
            return r;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "mapi")]
        /// <summary>
        /// Получить binary-свойство
        /// </summary>
        /// <param name="parent">Объект</param>
        /// <returns>Результат</returns>
        public virtual unsafe byte[] GetBinary(IOutlookPropertyContainer parent)
        {
            if (IsInitialized == false && parent != null)
            {
                // A binary that the load leaves null is returned as null, unlike the string path,
                // which substitutes an empty string.
                IMAPIProp* mapi = ((OutlookPropertyContainer)parent).GetNative();

                if (mapi != null)
                {
                    if ((Tag & 0xFFFF) != MAPITypeId.PT_BINARY)
                    {
                        throw new Exception("RJMAPIProperty: Invalid binary property");
                    }

                    Init(mapi);
                }
            }

            if (OnAfterGet != null)
            {
                OnAfterGet(this);
            }
            
            return _Binary;
        }
        
        /// <summary>
        /// Сменить текущие binary-данные
        /// </summary>
        /// <param name="value">Значение</param>
        /// <returns>Результат</returns>
        public virtual byte[] ChangeCurrentBinary(byte[] value)
        {
            byte[] r = _Binary;
            // Unlike the string and long versions, the new array passes through
            // MAPIUtils.CloneArray before it is stored. The array returned is the one held before
            // the call.
            _Binary = MAPIUtils.CloneArray(value);
            return r;
        }
        #endregion

        /// <summary>
        /// Скопировать свойство в другой объект
        /// </summary>
        /// <param name="targetProps">целевой объект</param>
        /// <param name="targetTag">Код целевого свойства</param>
        /// <returns>Целевое свойство</returns>
        public virtual IOutlookProperty CopyTo(IOutlookPropertyContainer targetProps, uint targetTag)
        {
            // The target receives the value through Init, not Set, so it is not marked dirty. Its
            // tag type must match this property's type, or the matching typed Init throws.
            IOutlookProperty target = targetProps.GetProperty(targetTag);
            target.Init(this);

            return target;
        }

        /// <summary>
        /// Создать свою копию
        /// </summary>
        /// <returns>Результат</returns>
        public OutlookProperty Clone()
        {
            // Copies the values and IsInitialized, but not IsDirty, LastError or any event
            // subscribers. _String can be shared directly because strings are immutable, while the
            // binary goes through CloneArray.
            OutlookProperty r = new OutlookProperty(Tag);
            r.IsInitialized = this.IsInitialized;
            r._String = this._String;
            r._Binary = MAPIUtils.CloneArray(this._Binary);
            r._Boolean = this._Boolean;
            r._Long = this._Long;
            return r;
        }

        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // For example, a PT_LONG property holding 42 gives "42", and a null string or binary
            // gives an empty string. Any other type throws, and that includes calls from the debug
            // handlers below.
            switch (Tag & 0xFFFF)
            {
                //  MAPI: property is a binary array.
                case MAPITypeId.PT_BINARY:

                    return _Binary != null ? Utils.ConvertBytesToHexString(_Binary) : string.Empty;

                //  MAPI: property type is a 32-bit signed integer.
                case MAPITypeId.PT_LONG:

                    return string.Format("{0}", _Long);

                //  MAPI: property type is an 8-bit or wide character string.
                case MAPITypeId.PT_STRING8:
                case MAPITypeId.PT_UNICODE:

                    return _String ?? string.Empty;
            }

            throw new Exception("Not supported property value type");
        }

        private void OnSetProperty(OutlookProperty prop)
        {
            // Writes the tag as eight uppercase hex digits followed by the value text. Because it
            // calls ToString, a property of an unsupported type throws here.
            Debug.WriteLine(string.Format("Tag: {0:X8} set {1}", prop.Tag, prop.ToString()));
        }

        private void OnGetProperty(OutlookProperty prop)
        {
            Debug.WriteLine(string.Format("Tag: {0:X8} get {1}", prop.Tag, prop.ToString()));
        }
    }
}
