using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Services
{
    /// <summary>
    /// One panel object per special screen, named after it and placed at the given rectangle; its
    /// text shows the screen's content (the video or gif name, the results rows).
    /// </summary>
    public class SpecialScreenService : ISpecialScreenService
    {
        private readonly Dictionary<SpecialScreenID, GameObject> _screens = new Dictionary<SpecialScreenID, GameObject>();

        public void ShowScreen(SpecialScreenID screen, float xPos, float yPos, float width, float height, params object[] content)
        {
            if (!_screens.TryGetValue(screen, out var panel))
            {
                panel = new GameObject(screen.ToString(), typeof(RectTransform), typeof(Text));
                _screens[screen] = panel;
            }
            ((RectTransform)panel.transform).rect = new Rect(xPos, yPos, width, height);
            panel.GetComponent<Text>().text = content.Length > 0 ? content[0].ToString() : string.Empty;
            panel.SetActive(true);
        }

        public void HideScreen(SpecialScreenID screen)
        {
            if (_screens.TryGetValue(screen, out var panel))
            {
                panel.SetActive(false);
            }
        }
    }
}
