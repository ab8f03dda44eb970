/*
 * Plays one level as the scene loads. Start derives everything from CurrentLevel in
 * GameResourcesManager: color scheme, pre-placed dots, shots per shooter and turn speed. Update
 * turns the circle, and StartShoot, called from outside, fires each shooter with shots left. A dot
 * that lands within MIN_ANGLE of another fails the level and reloads the scene. Using up both
 * shooters' shots raises the level, tweens the background and then reloads. The level survives the
 * reload only in GameResourcesManager, and this object is rebuilt each time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using net.priririx.dotdouble;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AppAdvisory.ii
{
    /// <summary>
    /// The play of one level: the circle turns, each tap fires both shooters, and a dot that lands
    /// too near another ends the level.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// MaxLevel set to LAST_LEVEL + 1 marks a finished game.
        /// </summary>
        public const int LAST_LEVEL = 1200;
        /// <summary>
        /// Distance of each dot from the circle's centre, in the circle's local space.
        /// </summary>
        private const float RADIUS = 2f;
        /// <summary>
        /// Minimum gap in degrees between a landing dot and any dot already on the circle.
        /// </summary>
        private const float MIN_ANGLE = 15f;

        [SerializeField] private Transform circle;
        [SerializeField] private CircleController topShooter;
        [SerializeField] private CircleController bottomShooter;
        [SerializeField] private CircleController dotPrefab;
        [SerializeField] private SpriteRenderer background;
        [SerializeField] private GameScheme[] schemes;
        [SerializeField] private Color32 successColor;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip[] clips;
        [SerializeField] private GUIActiveGame guiActiveGame;

        /// <summary>
        /// Dot angles in the circle's own frame, in degrees, checked by each shot.
        /// </summary>
        private readonly List<float> dotAngles = new List<float>();
        private GameScheme scheme;
        private int topDots;
        private int bottomDots;
        private float circleAngle;
        private float speed;
        private bool isPlaying;

        private GameResourcesManager gameResourcesManager
        {
            get { return GameResourcesManager.Instance; }
        }

        void Start()
        {
            int level = gameResourcesManager.CurrentLevel;
            // With two schemes, odd levels get the first and even levels the second: level 3 gives
            // (3 - 1) % 2 = 0.
            scheme = schemes[(level - 1) % schemes.Length];
            topShooter.SetColor(scheme.topColor);
            topShooter.ResetCircle();
            bottomShooter.SetColor(scheme.bottomColor);
            bottomShooter.ResetCircle();
            background.sprite = Resources.Load<Sprite>(scheme.bgName);

            // Cycles 0 to 3 pre-placed dots, spread evenly: level 4 gives 3 dots at 0°, 120° and
            // 240°, and level 5 gives none.
            int count = (level - 1) % 4;
            for (int i = 0; i < count; i++)
            {
                AddDot(360f * i / count, scheme.bottomColor);
            }

            // Shots per shooter: level 1 gives 1, level 3 gives 1 + 2 = 3, and level 1200 gives 1
            // + 2 + 2 = 5.
            topDots = bottomDots = 1 + (level - 1) % 3 + (level - 1) / 400;
            topShooter.SetDotsText(topDots);
            bottomShooter.SetDotsText(bottomDots);

            // Odd levels turn anticlockwise, even ones clockwise.
            speed = (60 + (level % 10) * 10) * (level % 2 == 1 ? 1 : -1);
            // Speed in degrees per second: level 7 gives 130, level 10 gives -60.
            isPlaying = true;
        }

        void Update()
        {
            if (isPlaying)
            {
                // The angle grows without bound; Shoot wraps it back into 0 to 360.
                circleAngle += speed * Time.deltaTime;
                circle.rotation = Quaternion.Euler(0f, 0f, circleAngle);
            }
        }

        public void StartShoot()
        {
            // Taps after the level has ended do nothing.
            if (!isPlaying)
            {
                return;
            }
            if (topDots > 0)
            {
                topDots = Shoot(topShooter, 90f, scheme.topColor, topDots);
            }
            // Rechecked because the top shot may have failed the level, and then the bottom
            // shooter must not fire.
            if (isPlaying && bottomDots > 0)
            {
                bottomDots = Shoot(bottomShooter, 270f, scheme.bottomColor, bottomDots);
            }
            if (isPlaying && topDots == 0 && bottomDots == 0)
            {
                isPlaying = false;
                PlaySoundSuccess();
                LevelCleared();
            }
        }

        /// <summary>
        /// Leaves a dot on the circle where the shooter points and gives the shots left.
        /// </summary>
        private int Shoot(CircleController shooter, float angle, Color32 color, int dots)
        {
            shooter.AnimShootCircle();
            shooter.SetDotsText(--dots);
            PlaySound(DotDoubleAudio.Shoot);

            // The shooter's fixed angle minus the circle's turn gives the landing spot in the
            // circle's frame: circleAngle 100 and the top shooter at 90 give Repeat(-10, 360) =
            // 350.
            float landAngle = Mathf.Repeat(angle - circleAngle, 360f);
            foreach (float dotAngle in dotAngles)
            {
                // DeltaAngle takes the short way round, so 355 and 5 are 10 apart and fail.
                if (Mathf.Abs(Mathf.DeltaAngle(landAngle, dotAngle)) < MIN_ANGLE)
                {
                    isPlaying = false;
                    PlaySound(DotDoubleAudio.Fail);
                    ReloadLevel(true);
                    // A failing dot is not added, though the shot was already counted.
                    return dots;
                }
            }
            AddDot(landAngle, color);
            return dots;
        }

        private void AddDot(float angle, Color32 color)
        {
            CircleController dot = Instantiate(dotPrefab, circle);
            float rad = angle * Mathf.Deg2Rad;
            dot.tr.localPosition = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * RADIUS;
            dot.SetColor(color);
            dotAngles.Add(angle);
        }

        public void LevelCleared()
        {
            // Past LAST_LEVEL, SetLevel switches to FinishGame, and no reload follows here.
            SetLevel(gameResourcesManager.CurrentLevel + 1);
            if (gameResourcesManager.CurrentLevel <= LAST_LEVEL)
            {
                DOColorSuccess(() => ReloadLevel(false));
            }
        }

        public void OnClickedButtonNext()
        {
            // Next only goes to levels already reached.
            if (gameResourcesManager.CurrentLevel < gameResourcesManager.MaxLevel)
            {
                SetLevel(gameResourcesManager.CurrentLevel + 1);
                guiActiveGame.ChangeLevel();
                ReloadLevel(false);
            }
        }

        /// <summary>
        /// On level 1 it goes to the last level only once the game is finished.
        /// </summary>
        public void OnClickedButtonLast()
        {
            // On level 1 it wraps to LAST_LEVEL, but only once MaxLevel is LAST_LEVEL + 1.
            if (gameResourcesManager.CurrentLevel > 1 || gameResourcesManager.MaxLevel == LAST_LEVEL + 1)
            {
                SetLevel(gameResourcesManager.CurrentLevel > 1 ? gameResourcesManager.CurrentLevel - 1 : LAST_LEVEL);
                guiActiveGame.ChangeLevel();
                ReloadLevel(false);
            }
        }

        /// <summary>
        /// Sets the level, MaxLevel rising with it; past the last level the game is finished.
        /// </summary>
        private void SetLevel(int level)
        {
            gameResourcesManager.CurrentLevel = level;
            if (level > gameResourcesManager.MaxLevel)
            {
                gameResourcesManager.MaxLevel = level;
            }
            if (level > LAST_LEVEL)
            {
                // Pins MaxLevel to LAST_LEVEL + 1 however far level went.
                gameResourcesManager.MaxLevel = LAST_LEVEL + 1;
                gameResourcesManager.ChangeGameProcess(GameProcess.FinishGame);
            }
        }

        public void ReloadLevel(bool isGameOver)
        {
            gameResourcesManager.IsGameOverOnLevel = isGameOver;
            // Counts failures in a row on the level; any other reload resets it to 0.
            gameResourcesManager.CountGameOverOnLevel = isGameOver ? gameResourcesManager.CountGameOverOnLevel + 1 : 0;
            // Reloads the active scene; GameResourcesManager keeps the level across it.
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
        }

        public void PlaySoundSuccess()
        {
            PlaySound(DotDoubleAudio.Success);
        }

        private void PlaySound(DotDoubleAudio clip)
        {
            if (gameResourcesManager.IsSoundEnable)
            {
                // Needs clips in DotDoubleAudio order, one per value.
                audioSource.PlayOneShot(clips[(int)clip]);
            }
        }

        public void DOColorSuccess(Action onComplete)
        {
            background.DOColor(successColor, 0.3f).OnComplete(() => onComplete());
        }

        public void CleanMemory()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
