using DG.Tweening;
using Survival.Obritra;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Survival.Interface.Game.Settings
{
    /// <summary>
    /// Setting (options) window controller.
    /// </summary>
    public class PanelSettings : MonoBehaviour
    {
        public Slider sliderSound;
        public Slider sliderMusic;
        public Slider sliderSensitivity;
        public Toggle toggleFog;
        public Toggle toggleAutoTarget;
        public Toggle toggleCloud;
        public GameObject panelCloud;
        public Toggle toggleAutoDistance;
        public Slider sliderAutoDistance;
        private bool dropdownQualityInit = false; //used in DropdownQualityUpdate().
        public Dropdown dropdownQuality;
        public Image imglang;
        public Sprite[] langLocaliz;
        private bool toggleNotClick = false; //used in ToggleCloud(). If true, not call toggle event.

        /// <summary>
        /// Refresh all controls of the window.
        /// </summary>
        public void Init()
        {
            UpdateAll();
        }

        private void OnEnable()
        {
            UpdateAll();
        }

        private void OnDisable()
        {
            // Frees assets no longer referenced, such as sprites, when the panel closes.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Connect to event EventSetLang in Unity.
        /// </summary>
        private void Start()
        {
            Events.instance.AddListener<EventSetLang>(UpdateLang);
            // Builds the localized quality options once the panel starts, then rebuilds them
            // whenever the language changes.
            DropdownQualityUpdateLang();
        }

        /// <summary>
        /// Disconnect to event EventSetLang in Unity.
        /// </summary>
        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventSetLang>(UpdateLang);
        }

        /// <summary>
        /// Dropdown in Unity update (event executor). Callback.
        /// </summary>
        /// <param name="res"></param>
        private void UpdateLang(EventSetLang res)
        {
            DropdownQualityUpdateLang();
        }

        /// <summary>
        /// Fill options of dropdown quality. And connect DropdownQualityUpdate() and dropdownQualityInit.
        /// </summary>
        private void DropdownQualityUpdateLang()
        {
            string[] names = QualitySettings.names;
            // Options are cleared before refilling, so a language switch replaces the entries
            // instead of appending duplicates.
            dropdownQuality.ClearOptions();
            foreach (string nm in names)
            {
                var data = new Dropdown.OptionData(Localization.GetText("#Quality" + nm));
                dropdownQuality.options.Add(data);
            }
            // Set before DropdownQualityUpdate so it writes the value and caption only after
            // options exist; otherwise options[value] could be out of range.
            dropdownQualityInit = true;
            DropdownQualityUpdate();
        }

        /// <summary>
        /// Called on OnEnable() and Init(). Call other Dropdown/Slider/Toggle Update().
        /// </summary>
        public void UpdateAll()
        {
            SliderMusicUpdate();
            SliderSoundUpdate();
            ToggleCloudUpdae();
            ToggleFogUpdae();
            ToggleAutoTargetUpdate();
            ToggleAutoDistanceUpdate();
            SliderAutoDistanceUpdate();
            SliderSensitivityUpdate();
            DropdownQualityUpdate();
            SwitchLangUpdate();
        }

        /// <summary>
        /// Action music slider. Connect in unity editor.
        /// </summary>
        public void SliderMusic()
        {
            MyGameManager.musicVolume = sliderMusic.value;
            SliderMusicUpdate();
        }

        /// <summary>
        /// Update slider music.
        /// </summary>
        public void SliderMusicUpdate()
        {
            // Writes the slider only when it differs, which limits re-entrant onValueChanged calls
            // back into SliderMusic.
            if (sliderMusic.value != MyGameManager.musicVolume)
            {
                sliderMusic.value = MyGameManager.musicVolume;
            }
            MyMusic.volume = MyGameManager.musicVolume;
        }

        /// <summary>
        /// Action slider sound. Connect in unity editor.
        /// </summary>
        public void SliderSound()
        {
            MyGameManager.soundVolume = sliderSound.value;
            SliderSoundUpdate();
        }

        /// <summary>
        /// Update slider sound.
        /// </summary>
        public void SliderSoundUpdate()
        {
            if (sliderSound.value != MyGameManager.soundVolume)
            {
                sliderSound.value = MyGameManager.soundVolume;
            }
            MySound.volume = MyGameManager.soundVolume;
        }

        /// <summary>
        /// Action camera sesitivity. Connect in unity editor.
        /// </summary>
        public void SliderSensitivity()
        {
            // Maps slider 0..1 onto the Min..Max sensitivity range, truncated to int. Example: Min
            // 1, Max 11, slider 0.55 gives (int)(10*0.55)+1 = 6.
            MyGameManager.cameraSesitivity = (int)((MyGameManager.MaxCameraSesitivity - MyGameManager.MinCameraSesitivity) * sliderSensitivity.value) + MyGameManager.MinCameraSesitivity;
            WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
        }

        /// <summary>
        /// Update camera sesitivity.
        /// </summary>
        public void SliderSensitivityUpdate()
        {
            // Inverse of the mapping in SliderSensitivity; the float cast keeps integer division
            // from rounding the ratio to 0.
            float value = (float)(MyGameManager.cameraSesitivity - MyGameManager.MinCameraSesitivity) / (MyGameManager.MaxCameraSesitivity - MyGameManager.MinCameraSesitivity);
            if ((sliderSensitivity.value != value))
            {
                sliderSensitivity.value = value;
            }
            WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
        }

        /// <summary>
        /// Action toggle fog. Connect in unity editor.
        /// </summary>
        public void ToggleFog()
        {
            MyGameManager.fog = toggleFog.isOn;
            ToggleFogUpdae();
        }

        /// <summary>
        /// Update toggle fog.
        /// </summary>
        public void ToggleFogUpdae()
        {
            if (toggleFog.isOn != MyGameManager.fog) 
            {
                toggleFog.isOn = MyGameManager.fog;
            }
            // Scene fog is always forced off here, whatever the stored fog setting is.
            RenderSettings.fog = false; //Make fog param false. IMPORTANT
        }

        /// <summary>
        /// Action toggle cloud autosave. Connect in unity editor.
        /// </summary>
        public void ToggleCloud()
        {
            // Guard so a toggle change made from code does not start the cloud flow.
            if (toggleNotClick)
            {
                return;
            }
            // An empty cloud file name means autosave is off: clicking then asks for a slot;
            // otherwise the link is cleared.
            if (SaveController.GetCloudFileName(SaveController.CurrentSlot) == string.Empty)
            {
                SaveController.SelectSlotToSave(SelectSlotToLoad);

            }
            else
            {
                SaveController.SetCloudFileName(SaveController.CurrentSlot, string.Empty);
                ToggleCloudUpdae();
            }
        }

        /// <summary>
        /// Update cloud autosave: hides the cloud panel.
        /// </summary>
        public void ToggleCloudUpdae()
        {
            panelCloud.SetActive(false);
        }

        /// <summary>
        /// Callback for window to select cloud slot.
        /// </summary>
        /// <param name="fileName">Slot name. (External name in our system)</param>
        private void SelectSlotToLoad(string fileName)
        {
            // A null result from slot selection is stored as empty, which again means no cloud
            // file.
            if (fileName == null)
            {
                fileName = string.Empty;
            }

            SaveController.SetCloudFileName(SaveController.CurrentSlot, fileName);
            ToggleCloudUpdae();
        }

        /// <summary>
        /// Action toggle autotarget. Connect in unity editor.
        /// </summary>
        public void ToggleAutoTarget()
        {
            MyGameManager.autoTarget = toggleAutoTarget.isOn;
        }

        /// <summary>
        /// Update toggle autotarget.
        /// </summary>
        public void ToggleAutoTargetUpdate()
        {
            if (toggleAutoTarget.isOn != MyGameManager.autoTarget)
            {
                toggleAutoTarget.isOn = MyGameManager.autoTarget;
            }
        }

        /// <summary>
        /// Action toggle autodistance. Connect in unity editor.
        /// </summary>
        public void ToggleAutoDistance()
        {
            // The toggle is inverted: when on, automatic distance is off and the manual distance
            // slider is enabled.
            MyGameManager.autoDistance = !toggleAutoDistance.isOn;
            ToggleAutoDistanceUpdate();
        }

        /// <summary>
        /// Update toggle autodistance.
        /// </summary>
        public void ToggleAutoDistanceUpdate()
        {
            bool value = !MyGameManager.autoDistance;
            if (toggleAutoDistance.isOn != value)
            {
                toggleAutoDistance.isOn = value;
            }
            sliderAutoDistance.interactable = value;
        }

        /// <summary>
        /// Action slider distance. Connect in unity editor.
        /// </summary>
        public void SliderAutoDistance()
        {
            // Maps slider 0..1 onto the distance range, truncated to int. Example: Min 10, Max 30,
            // slider 0.5 gives 20.
            var dist = (int)((MyGameManager.MaxCameraDistance - MyGameManager.MinCameraDistance) * sliderAutoDistance.value);
            dist += MyGameManager.MinCameraDistance;
            SceneIsland.instance.averageFPS.SetCameraDistance(dist);
        }

        /// <summary>
        /// Update slider distance.
        /// </summary>
        public void SliderAutoDistanceUpdate()
        {
            // Computed in float so the ratio is not cut to 0 by integer division.
            float value = MyGameManager.cameraDistance - MyGameManager.MinCameraDistance;
            value /= (MyGameManager.MaxCameraDistance - MyGameManager.MinCameraDistance);
            if ((sliderAutoDistance.value != value))
            {
                sliderAutoDistance.value = value;
            }
        }

        /// <summary>
        /// Action dropdown quality. Connect in unity editor (Dropdown).
        /// </summary>
        public void DropdownQuality()
        {
            MyGameManager.qualityLevel = dropdownQuality.value;
            // Refreshes every control, since changing the quality level can affect the other
            // settings shown.
            UpdateAll();
        }

        /// <summary>
        /// Update quality dropdown.
        /// </summary>
        public void DropdownQualityUpdate()
        {
            if (QualitySettings.GetQualityLevel() != MyGameManager.qualityLevel)
            {
                QualitySettings.SetQualityLevel(MyGameManager.qualityLevel);
            }

            if (dropdownQualityInit)
            {
                if (dropdownQuality.value != MyGameManager.qualityLevel)
                {
                    dropdownQuality.value = MyGameManager.qualityLevel;
                }
                // The caption is set by hand so it shows the localized text for the current value
                // even when the value did not change.
                dropdownQuality.captionText.text = dropdownQuality.options[dropdownQuality.value].text;
            }
        }

        /// <summary>
        /// Mechanism for translate game on other languages.
        /// </summary>
        public void SwitchLang()
        {
            // The current language is taken from the shown sprite's name; if none matches, the
            // index -1 becomes 0, so the first language is chosen.
            int nextLanguageIndex = FindLangWithName(imglang.sprite.name); //Find index of the current language.
            nextLanguageIndex = (nextLanguageIndex + 1) % langLocaliz.Length; //One language index would increment for an array.

            // These caches are cleared before switching so they are refilled in the new language.
            NewsLocalization.Clear();
            DinoBase.Clear();
            Localization.instance.SetLanguage(langLocaliz[nextLanguageIndex].name, true); //Setup current language with name of array language.
            SwitchLangUpdate();
        }

        /// <summary>
        /// Update language in initial menu.
        /// </summary>
        public void SwitchLangUpdate()
        {
            // Sprite names must equal the language names as the enum prints them; with no match
            // the icon stays unchanged.
            int ind = FindLangWithName(Localization.instance.Lang.ToString());
            if (ind >= 0)
            {
                imglang.sprite = langLocaliz[ind];
            }
        }

        /// <summary>
        /// [Help function] Find sprite. In other words: Look for texture name.
        /// </summary>
        /// <param name="langName"></param>
        /// <returns></returns>
        private int FindLangWithName(string langName)
        {
            for (int i = 0; i < langLocaliz.Length; i++)
            {
                if (langLocaliz[i].name.CompareTo(langName) == 0) //ARRAY[i].name == langName as string.
                {
                    return i; //Found 
                }
            }
            return -1; //Not found
        }

        /// <summary>
        /// Open VK. Connect in unity editor (Button).
        /// </summary>
        public void FollowVK()
        {
            MyOpenURL.OpenUrlVKontakte();
        }

        /// <summary>
        /// Open Facebook. Connect in unity editor (Button).
        /// </summary>
        public void FollowFB()
        {
            MyOpenURL.OpenUrlFacebook();
        }

        /// <summary>
        /// Move player to user bed (house). Connect in unity editor (Button).
        /// </summary>
        public void MoveToBed()
        {
            SceneIsland.instance.saveManager.SetPlayerOnBedPosition();
        }

        /// <summary>
        /// Save and exit from game.
        /// </summary>
        public void SaveAndExit()
        {
            // The save is asynchronous; the scene change happens only in AfterSave once it
            // finishes, while the quest menu is hidden and the exit position is logged straight
            // away.
            MyAppodeal.showInterstitial("Save_And_Exit");
            SceneIsland.instance.saveManager.SaveGame(() => { AfterSave(); }, false);
            SceneQuest.Instance.MenuQuest.gameObject.SetActive(false);
            AtomicActionChecker.AddAction(new AtomicExit() { Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z }, Time = MyNetworkTime.Instance.GetTimeUTC() });
        }

        /// <summary>
        /// Callback for SaveAndExit() after call save game.
        /// </summary>
        private void AfterSave()
        {
            SceneOption.instance.panelOption.Close();
            SceneTutorial.instance.tutorialController.gameObject.SetActive(false);
            SceneLoader.NextScene = "Menu";
            SceneManager.LoadScene("SceneLoader");
        }
    }
}
