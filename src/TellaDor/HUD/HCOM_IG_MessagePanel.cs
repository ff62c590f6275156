/*
 * Shows security and efficiency infractions from the data bus as a stack of fading messages in a
 * vertical layout. InitializeComponent casts the descriptor, subscribes SetErrors to the
 * Infraction key and clears any old children. SetErrors translates the event's locution key, picks
 * the icon color by category and hands the message to ShowMessage. ShowMessage instantiates the
 * prefab at the top of the layout and starts a coroutine. The coroutine waits, fades the message
 * and destroys it. OnEnable and OnDisable restore and remove the bus subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MojoSharp.SmartObjects;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD 
{
    public class HCOM_IG_MessagePanel : AbstractHComponentWithMessagingSupport
    {
        protected HDES_IG_MessagePanel messagePanelDescriptor;

        /// <summary>
        /// Holds the live message GameObjects, oldest at index 0; ShowMessage trims it so at most
        /// five are held, and the fade coroutine removes each entry when it destroys it.
        /// </summary>
        private List<UnityEngine.Object> infractionList = new List<UnityEngine.Object>();

        [Inject]
        protected IDataBusService databus;

        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            messagePanelDescriptor = (HDES_IG_MessagePanel)descriptor;
            SubscribeToBus();

            SetInitialValues();
        }

        public override void ShowMessage(IHUDMessage message)
        {
            if (message is InfractionMessageData)
            {
                // With five or more held, the oldest is dropped and hidden so the new one makes
                // five at most; its fade coroutine still runs on this component, so it is
                // destroyed later, not here.
                if (infractionList.Count > 4)
                {
                    GameObject go = (GameObject)infractionList[0];
                    infractionList.RemoveAt(0);
                    go.SetActive(false);
                }

                GameObject infractionMessage = HUDTools.AddChild(messagePanelDescriptor.verticalLayout.gameObject, messagePanelDescriptor.messagePanelPrefab);
                HDES_IG_MessagePanelPrefab reference = infractionMessage.GetComponent<HDES_IG_MessagePanelPrefab>();
                reference.message.text = message.message;
                // iconColor is set by SetErrors just before this call, so the icon takes the color
                // of the infraction's category.
                reference.icon.color = iconColor;

                infractionMessage.GetComponent<CanvasGroup>().alpha = 1f;
                infractionList.Add(infractionMessage);

                // Moving the new message to first sibling puts the newest at the top of the
                // layout.
                infractionMessage.transform.SetAsFirstSibling();
                // The coroutine is started by its name as a string, so ShowInfractionPanel must
                // keep exactly this name.
                StartCoroutine("ShowInfractionPanel", infractionMessage);
            }
        }

        private IEnumerator ShowInfractionPanel(object infraction)
        {
            bool initialTime = true;
            // The null check on the GameObject is Unity's, so a destroyed message also ends the
            // fade.
            while ((GameObject)infraction != null && ((GameObject)infraction).GetComponent<CanvasGroup>().alpha > 0)
            {
                if (initialTime)
                {
                    // The message stays fully opaque for three seconds, then loses one unit of
                    // alpha per second, so it is gone about four seconds after it appears.
                    yield return new WaitForSeconds(3.0f);
                    initialTime = false;
                }
                ((GameObject)infraction).GetComponent<CanvasGroup>().alpha -= 1.0f * Time.deltaTime;
                yield return null;
            }
            if ((GameObject)infraction != null)
            {
                infractionList.Remove((GameObject)infraction);
                UnityEngine.Object.DestroyImmediate((GameObject)infraction);
            }
        }

        private void OnEnable()
        {
            // The first subscription is made by InitializeComponent; this restores it after
            // OnDisable.
            if (ObjectUtil.IsNotNull(messagePanelDescriptor))
                SubscribeToBus();
        }

        private void OnDisable()
        {
            UnsubscribeToBus();
        }

        private void SubscribeToBus()
        {
            databus.SubscribeOnWriteValue(DataBusKey.Infraction, SetErrors);
        }

        private void UnsubscribeToBus()
        {
            databus.UnsubscribeOnWriteValue(DataBusKey.Infraction, SetErrors);
        }

        private void SetInitialValues()
        {
            // Clears the tracked messages and destroys every child of the layout, so a
            // reinitialised panel starts empty.
            infractionList.Clear();
            HUDTools.DestroyChildren(messagePanelDescriptor.verticalLayout.gameObject.transform);
        }

        private void SetErrors(DataBusObject data)
        {
           // Only Security and Efficiency infractions are shown; any other category is ignored.
           // The color is set before ShowMessage because ShowMessage reads it.
           if (data.Id.Equals(DataBusKey.Infraction))
            {
                if (((InfractionEventData)(data.Value)).Category.Equals(Category.Security))
                {
                    IHUDMessage message = new InfractionMessageData(Localization.Get(((InfractionEventData)(data.Value)).LocutionKey));
                    iconColor = HUDDefaultConstants.SecurityColor;
                    ShowMessage(message);
                }
                else if (((InfractionEventData)(data.Value)).Category.Equals(Category.Efficiency))
                {
                    IHUDMessage message = new InfractionMessageData(Localization.Get(((InfractionEventData)(data.Value)).LocutionKey));
                    iconColor = HUDDefaultConstants.EfficiencyColor;
                    ShowMessage(message);
                }
            }
        }

        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            if (databus.TryRead(id, out var data))
            {
                return (T)data.Value;
            }
            return defaultValue;
        }

        public HCOM_IG_MessagePanel()
        {
            // White is the default icon color until SetErrors picks one by category.
            iconColor = Color.white;
        }
    }
}
