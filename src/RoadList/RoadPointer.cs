/*
 * Places a car avatar on the level map and drives it to the next level's point before pressing
 * that level's button. SetAvatar spawns the avatar at a level's parking point from m_roads.
 * CarMoving then runs CarDrivingBezie, which flips the avatar's Animator and the horizontal
 * scroll, picks either a road drive or a teleport from the next level's entry, and flips both back
 * before finishing. Every movement step wraps a CarDriver call in a coroutine that polls a flag
 * set by the driver's completion callback, so the steps run strictly one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Settings;
using Game.Panels;
using DG.Tweening;

namespace RoadList
{
    public class RoadPointer : MonoBehaviour
    {
        [SerializeField]
        RoadsOfLevels m_roads;
        [SerializeField]
        Transform m_parent;

        [SerializeField]
        GlobalSettings m_globalSettings;

        [SerializeField]
        ScrollRect horizontalScrool;

        [SerializeField]
        GameObject m_carAvatarPrefab;
        [SerializeField]
        Text inputField;

        GameObject m_carAvatar;

        CarDriver m_driver;
        CarDriver Driver
        {
            get
            {
                // Cached on first use, fetched from or added to the current avatar. After
                // SetAvatar destroys the old avatar, Unity's overloaded null comparison treats the
                // cached destroyed component as null, so the next read picks up the new avatar's
                // driver.
                if (m_driver == null)
                {
                    m_driver = m_carAvatar.GetComponent<CarDriver>();
                    if (m_driver == null)
                    {
                        m_driver = m_carAvatar.AddComponent<CarDriver>();
                    }
                }
                return m_driver;
            }
        }
        [SerializeField]
        LevelPackRoadPoints[] m_packRoadPoints;

        int m_curentLvl;

        bool m_testMoving;
        void Start()
        {

        }

        /// <summary>
        /// Replaces any existing avatar: the old one is destroyed immediately, and a new prefab
        /// instance is parented to m_parent without keeping its world position and placed at the
        /// parking point of entry level. Always returns true.
        /// </summary>
        public bool SetAvatar(int level)
        {
            m_curentLvl = level;

            Debug.Log("Установка аватара");
            Vector3 posAvatar = m_roads.m_roads[m_curentLvl].m_parking;
            GameObject oldAvatar = m_carAvatar;
            GameObject carPrefab = m_carAvatarPrefab;
            if (m_carAvatar != null)
            {
                DestroyImmediate(oldAvatar);
            }
            oldAvatar = Instantiate(carPrefab);
            Transform carTransform = oldAvatar.transform;
            carTransform.SetParent(m_parent, false);
            carTransform.localPosition = posAvatar;
            m_carAvatar = oldAvatar;
            return true;
        }

        public void CarMoving(LevelButton button)
        {
            StartCoroutine(CarDrivingBezie(button)); 
        }

        public void TestDriving(Text _inputField)
        {
            string _textInputField = _inputField.text;
            if (_textInputField == string.Empty)
            {
                Debug.Log("Пустое поле ввода");
                return;
            }

            // int.Parse throws on non-numeric text. Only 0 through 89 pass the range check.
            int numForMoving = int.Parse(_inputField.text);
            if (numForMoving > 89 || numForMoving < 0)
            {
                Debug.LogFormat("Уровня {0} не существует", numForMoving);
                return;
            }
            if (!m_testMoving)
            {
                // The avatar is placed two entries below the typed number because CarDrivingBezie
                // increments the level before reading its target. Typing 10 places it at entry 8,
                // drives it to entry 9, and picks element 89 - 8 - 1 = 80 of the FindObjectsOfType
                // result.
                SetAvatar(numForMoving - 2);
                // Set before the drive and cleared at its end, so a second test drive is refused
                // meanwhile.
                m_testMoving = true;

                LevelButton[] buttonsInScean = FindObjectsOfType<LevelButton>();
                LevelButton button = buttonsInScean[89 - m_curentLvl - 1];
                if (button == null)
                {
                    Debug.Log("Кнопка не найдена");
                    return;
                }
                CarMoving(button);
            }
            else
            {
                Debug.Log("Движение уже идёт.");
            }
        }

        void SwicthPauseMap()
        {
            Animator ani = m_carAvatar.GetComponent<Animator>();
            // Toggles rather than sets, so calls must come in pairs: one before the drive and one
            // after, returning the Animator and scrolling to their earlier state.
            ani.enabled = !ani.enabled;
            horizontalScrool.horizontal = !horizontalScrool.horizontal;
        }

        IEnumerator CarDrivingBezie(LevelButton _button)
        {
            yield return new WaitForSeconds(1);
            SwicthPauseMap();
            m_curentLvl++;
            Vector3 correctingPoint = m_roads.m_roads[m_curentLvl].m_road;
            Vector3 parkingPoint = m_roads.m_roads[m_curentLvl].m_parking;
            // A zero road point marks a level with no road, which is reached by teleport instead.
            if (correctingPoint != new Vector3(0, 0, 0))
            {

                Vector3 order = correctingPoint;

                // Trace: GoToRoad(true) lifts the car 3 units, the Bezier drive (parking point as
                // target, road point as control) ends 3 units above parking because GoBezieMoving
                // lifts its target by 3, and GoToRoad(false) lowers the car by 3 onto the parking
                // point.
                yield return DoBackToRoad(true);
                yield return BezieMoving(parkingPoint, order);
                yield return DoBackToRoad(false);
            }
            else
            {
                yield return DoTeleporting(parkingPoint);
            }

            SwicthPauseMap();
            // Clears the shared CarDriving flag before the button press.
            m_globalSettings.CarDriving = false;
            if (m_testMoving)
            {
                m_testMoving = false;
            }
            // The target level's button is pressed only after the car has arrived.
            _button.OnButtonClick();

            yield return null;
        }

        IEnumerator BezieMovingRoutine(Vector3 order, Vector3 correction)
        {
            bool onFinishing = false;
            Action onFinish = () =>
            {
                onFinishing = true;
            };
            Driver.GoBezieMoving(order, correction, onFinish);
            // Polls once per frame until the driver's callback flips the local flag.
            while (!onFinishing)
            {
                yield return null;
            }
            yield return null;
        }

        IEnumerator BackToRoadRoutuine(bool toRoad)
        {
            // Leaving the road lowers the canvas order to 4999 before sliding down. Going up, the
            // order is raised to 5001 only after arrival, followed by a half-second pause.
            if (toRoad == false)
            {
                Driver.ChangeLayer(toRoad);
            }
            bool onFinishing = false;
            Action onFinish = () =>
            {
                onFinishing = true;
            };
            Driver.GoToRoad(toRoad, onFinish);
            while (!onFinishing)
            {
                yield return null;
            }
            if (toRoad == true)
            {
                Driver.ChangeLayer(toRoad);
                yield return new WaitForSeconds(0.5f);
            }
            yield return null;
        }

        IEnumerator TeleportingRoutuine(Vector3 target)
        {
            Debug.Log("Телепортируемся");
            bool onFinishing = false;
            Action onFinish = () =>
            {
                onFinishing = true;
            };
            Driver.Teleporting(target, onFinish);
            while (!onFinishing)
            {
                yield return null;
            }
      
            yield return null;
        }

        YieldInstruction BezieMoving(Vector3 order, Vector3 correction)
        {
            YieldInstruction instruction = StartCoroutine(BezieMovingRoutine(order, correction));

            return instruction;
        }

        YieldInstruction DoBackToRoad(bool toRoad)
        {
            return StartCoroutine(BackToRoadRoutuine(toRoad));
        }

        YieldInstruction DoTeleporting(Vector3 point)
        {
            return StartCoroutine(TeleportingRoutuine(point));
        }
    }

    [System.Serializable]
    public class LevelPackRoadPoints
    {
        [SerializeField]
        private string m_namePack;  

        [SerializeField]
        private LevelRoad[] m_listRoadPoint;
        public LevelRoad[] ListLevelsRoad
        {
            get
            {
                // Returns an empty array rather than null when nothing was serialized.
                if (m_listRoadPoint == null)
                {
                    m_listRoadPoint = new LevelRoad[0];
                }
                return m_listRoadPoint;
            }
        }

        /// <summary>
        /// Turns a global level number into an index in this pack's list by subtracting the pack's
        /// offset; pack 2 with level 50 gives index 3.
        /// </summary>
        public GameObject GetRoadPoint(int pack, int lvl)
        {
            int numLvl = PackModif(pack);
            return m_listRoadPoint[lvl-numLvl].RoadPoint;
        }

        /// <summary>
        /// Offsets are 21, 47 and 67 for packs 1 to 3. Pack 0 and any other value give 0.
        /// </summary>
        int PackModif(int _pack)
        {
            int numNearPack = 0;
            switch (_pack)
            {
                case 0:
                    break;
                case 1:
                    numNearPack = 21;
                    break;
                case 2:
                    numNearPack = 47;
                    break;
                case 3:
                    numNearPack = 67;
                    break;
            }
            return numNearPack;
        }
    }
}
