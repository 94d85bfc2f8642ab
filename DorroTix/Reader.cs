using System;

namespace DorroTix
{
    /// <summary>
    /// Da Reader
    /// </summary>
    public abstract class Reader : IDisposable
    {
        public enum eClassType { Class0, Class0Plus, Class1, Class2 };

        /// <summary>
        /// Each event passes an array of tag ids, not a single id.
        /// </summary>
        public delegate void CallbackFunc(string[] tagId);
        public delegate void CallbackFuncRSSI(string[] tagId, short shortRSSI);
        public delegate void TrigerCallbackFunc();

        /// <summary>
        /// The base class never reads or sets these flags; subclasses maintain them.
        /// </summary>
        protected bool isOpen;
        protected bool isDataEventHandlerSet;
        protected bool isRSSIEventHandlerSet;
        protected eClassType mClassType;
        protected int mAttenuation;

        /// <summary>
        /// These return an int status, and the base class gives the values no meaning.
        /// </summary>
        public abstract int Open();
        public abstract int Close();
        public abstract int SetTagIdEventHandler(CallbackFunc func);

        /// <summary>
        /// Tells reader to start an inventory (once) 
        /// </summary>
        /// <returns></returns>
        public abstract int Trigger();

        /// <summary>
        /// Actually, this just clears the inventory LIST
        /// Use "trigger" to actually update the list
        /// </summary>
        public abstract void ClearInventory();

        public abstract void Dispose();

        /// <summary>
        /// Sets and gets the class type
        /// </summary>
        public virtual eClassType TagClass
        {
            get { return mClassType; }
            set { mClassType = value; }
        }

        /// <summary>
        /// The base does nothing; a subclass must override this for any sound to play.
        /// </summary>
        public virtual void PlayAudio()
        {
            // nothing here... but in sub class
        }

        public virtual string About()
        {
            return "Reader Info not available";
        }

        /// <summary>
        /// The base stores any int with no range check.
        /// </summary>
        public virtual int Attenuation
        {
            get { return mAttenuation; }
            set { mAttenuation = value; }
        }
    }
}
