/*
 * Subclasses answer RequestID by calling DispatchIDRecived, which caches the ID and notifies
 * subscribers.
 */
using UnityEngine;
namespace SelbeRio.Interface.DRM.Code.IDProviders
{
    public abstract class IDProviderBase
    {
        public delegate void IDRecivedHandler(string ID);
        public event IDRecivedHandler IDRecived {
            add {
                _IDRecived += value;

                // A listener added after the ID arrived is called immediately with the cached
                // value.
                if (Ready && value != null){
                    value(ID);
                }
            }
            remove {
                _IDRecived -= value;
            }
        }
        private event IDRecivedHandler _IDRecived;
        public bool Ready { get; protected set; }
        public string ID { get; protected set; }
        public const string INVALID_ID = "INVALID_ID";

        protected internal void DispatchIDRecived(string ID){
            // ID and Ready are set before handlers run, so handlers read the new values.
            this.ID = ID;
            Ready = true;
            if (_IDRecived != null)
            {
                _IDRecived(ID);
            }

        }

        public abstract void RequestID();

        public abstract PlatformIDType GetIDType();
    }

}
