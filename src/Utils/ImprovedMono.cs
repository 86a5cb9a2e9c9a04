/*
 * Base for components that route Unity's Awake, Start and OnDestroy to overridable hooks and share
 * one CompositeDisposable for subscriptions. Unless DisposeOnSceneSwitch is cleared, Awake
 * subscribes to SceneSwitchEvent, so a scene switch disposes everything added to Disposer.
 * Destruction runs OnDestroyed and then disposes as well.
 */
using System;
using Events;
using UniRx;
using UnityEngine;

namespace Utils
{
    public abstract class ImprovedMono : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Read only in Awake, so it must be set beforehand, for example in the Inspector; changing
        /// it later has no effect.
        /// </summary>
        public bool DisposeOnSceneSwitch = true;
        
        protected readonly CompositeDisposable Disposer = new CompositeDisposable();
        
        protected virtual void OnAwake() { }
        protected virtual void OnStart(){ }
        protected virtual void OnDestroyed(){ }

        void Awake()
        {
            if (DisposeOnSceneSwitch)
            {
                this.OnEvent<SceneSwitchEvent>().Subscribe(_ =>
                {
                    Dispose();
                }).AddTo(Disposer);            
            }
            OnAwake();
        }

        void Start()
        {
            OnStart();
        }

        void OnDestroy()
        {
            OnDestroyed();
            this.Dispose();
        }
        
        protected void Publish<T>(T e)
        {
            EventBus.Publish(e);
        }
        
        protected UniRx.IObservable<T> OnEvent<T>()
        {
           return EventBus.OnEvent<T>();
        }

        public void Dispose()
        {
           if(Disposer != null)
              Disposer.Dispose();
        }
    }
}
