/*
 * Drives the player's kart during a race. OnEnable subscribes to GameManager's static ready,
 * playing and pause events: Initialized resets the car for the selected model, and GamePlaying
 * runs once per GameManager Update while the state is Playing. Each tick burns oil, ramps speed
 * toward the car's top speed, moves the car forward, starts lane changes through the ChangeTrack
 * coroutine and advances the timed modes, all of which share m_movScale and m_accScale. Later
 * blocks overwrite earlier ones in the same tick, so sprint overrides deceleration, which
 * overrides acceleration zones and the overtake boost. Trigger callbacks start those modes, refill
 * oil, grant pickups and feed OverCar's overtake chains.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace LegendaryKart
{
    public class CarController : MonoBehaviour
    {
        [SerializeField]
        private Transform startPoint;
        [SerializeField]
        private CamFollow camFollow;
        [SerializeField]
        private Transform rayPoint;

        [SerializeField]
        private GameObject[] carFacades;
        /// <summary>
        /// Transform of the active car model; hidden during stealth and tilted while changing
        /// lanes.
        /// </summary>
        private Transform curFacade;
        [SerializeField]
        private GameObject[] goStealths;
        [SerializeField]
        private GameObject goShield;
        /// <summary>
        /// Stealth model for the selected car, taken from goStealths at the same index as
        /// carFacades.
        /// </summary>
        private GameObject goStealth;

        [SerializeField]
        private GameObject sprintEffect;
        [SerializeField]
        private GameObject sprintShield;

        [SerializeField]
        private GameObject energyEffect;

        /// <summary>
        /// Target lane, 0 to 3 from left to right; ChangeTrack maps it to x positions 1.5 apart.
        /// </summary>
        private int trackId;
        private bool isOperating;

        /// <summary>
        /// Sprint bar on a 0 to 50 scale, shown as sprintVal / 50; each energy pickup adds 1.
        /// </summary>
        private float sprintVal;
        /// <summary>
        /// Stealth bar on a 0 to 100 scale; it refills at 100/60 per second, so it fills from empty
        /// in 60 s.
        /// </summary>
        private float stealthVal;

        private bool isThrilling;
        private bool isAccelerate;
        private bool isDecelerate;
        private bool isSprint;
        private bool isStealth;
        /// <summary>
        /// Each *Time field holds the Time.time at which its mode began; the mode ends once
        /// Time.time minus it reaches the mode's duration.
        /// </summary>
        private float thrillingTime;
        private float accelerateTime;
        private float decelerateTime;
        private float sprintTime;
        /// <summary>
        /// 0 is a sprint that drains the bar; 1 comes from a chest or revival and leaves the bar
        /// free to fill.
        /// </summary>
        private int sprintType;
        private float stealthTime;
        private int stealthType;

        private float m_score;
        public float Score { get { return m_score; } }

        /// <summary>
        /// Base forward speed; the car actually moves at m_movSpeed * m_movScale units per second.
        /// </summary>
        private float m_movSpeed = 25f;
        private float m_movScale = 1f;
        /// <summary>
        /// Multiplier on how fast m_movSpeed climbs toward carAttr.Speed; 1 when no mode is active.
        /// </summary>
        private float m_accScale = 1f;
        private float m_distance;
        public float Distance { get { return m_distance; } }

        /// <summary>
        /// Longest overtake chain so far; an overtake extends the chain if it comes within 6 s of
        /// m_lastOverTime.
        /// </summary>
        private int m_maxContinuousOverCount;
        public int MaxContinuousOverCount { get { return m_maxContinuousOverCount; } }
        private int m_continuousOverCount;
        private float m_lastOverTime;

        /// <summary>
        /// Next oil station ahead, found by a raycast; cleared when the car leaves an oil box so
        /// the next one is searched for.
        /// </summary>
        private Transform nextOilBox;
        private float initDistToNextOilBox;

        private CarAttr carAttr;
        private float m_remainingOil;

        [SerializeField]
        private AudioClip sprintClip;
        [SerializeField]
        private AudioClip stealthClip;
        [SerializeField]
        private AudioClip overClip;
        [SerializeField]
        private AudioClip runClip;
        [SerializeField]
        private AudioClip tostationClip;
        [SerializeField]
        private AudioClip energyClip;

        /// <summary>
        /// The events are static, so OnDisable must remove exactly these handlers or they would
        /// keep firing on a destroyed car.
        /// </summary>
        private void OnEnable()
        {
            GameManager.ReadyEvent += Initialized;
            GameManager.PlayingEvent += GamePlaying;
            GameManager.PauseEvent += GamePause;
        }

        private void OnDisable()
        {
            GameManager.ReadyEvent -= Initialized;
            GameManager.PlayingEvent -= GamePlaying;
            GameManager.PauseEvent -= GamePause;
        }

        /// <summary>
        /// SelectCarID indexes carFacades and goStealths, so both arrays need an entry for every
        /// selectable car. m_movSpeed starts at 0, so each race begins from standstill.
        /// </summary>
        private void Initialized()
        {
            int theCarId = PlayerData.Instance.SelectCarID;
            carFacades[theCarId].SetActive(true);
            curFacade = carFacades[theCarId].transform;
            goStealth = goStealths[theCarId];
            transform.position = startPoint.position;
            camFollow.SetTarget(transform, new Vector3(0, 4f, -8f), FollowMode.Follow_Fixed);

            trackId = 1;
            isThrilling = false;
            isAccelerate = false;
            isSprint = false;
            stealthVal = 0;
            sprintVal = 0;

            var pos = transform.position;
            // x = -0.75 is lane 1 in ChangeTrack's table, matching trackId = 1.
            pos.x = -0.75f;
            transform.position = pos;

            carAttr = PlayerData.Instance.GetCarAttr(theCarId);
            m_movSpeed = 0;
            m_movScale = 1;
            m_accScale = 1;
            m_remainingOil = carAttr.OilCapacity;

            // A StealthInterval of 0 means the car has no stealth skill, so its bar is hidden.
            if (carAttr.StealthInterval == 0)
                PlayManager.Instance.SetStealthBar(false);
            if (carAttr.ShieldCount == 1)
                goShield.SetActive(true);
        }

        private void GamePause()
        {
            AudioManager.Instance.PlaySFX(null);
        }

        /// <summary>
        /// Runs once per frame through GameManager.Update, so every rate here is scaled by
        /// Time.deltaTime.
        /// </summary>
        private void GamePlaying()
        {
            if (nextOilBox == null)
            {
                // Casts forward from half a unit above the car with mask 1 << 10, which hits only
                // layer 10, at unlimited range; the distance at first hit is the reference for the
                // progress bar.
                if (Physics.Raycast(transform.position + Vector3.up * 0.5f, transform.forward, out RaycastHit oil, Mathf.Infinity, 1 << 10))
                {
                    nextOilBox = oil.transform;
                    initDistToNextOilBox = Vector3.Distance(nextOilBox.position, transform.position);
                    Debug.Log(initDistToNextOilBox);
                }
            }
            else
            {
                // Progress is the share of the first distance already covered: if the first
                // distance was 200 and 50 remains, dist is 0.25 and 0.75 is shown.
                var dist = Vector3.Distance(nextOilBox.position, transform.position) / initDistToNextOilBox;
                PlayManager.Instance.ShowDistToOilBox(1f - dist);
            }

            // Restarts the looping running clip whenever no effect sound is playing, so it resumes
            // after one-shot clips end.
            if (!AudioManager.Instance.IsPlayingSFX())
                AudioManager.Instance.PlaySFX(runClip, true);

            // UPDATE m_remainingOil
            m_remainingOil -= carAttr.OilCost * Time.deltaTime;
            PlayManager.Instance.ShowRemainingOil(m_remainingOil / carAttr.OilCapacity);
            // Once PlayerDeath switches to GameOver, GameManager stops calling this method, but
            // the rest of the current tick still runs.
            if (m_remainingOil <= 0)
                PlayerDeath();


            // UPDATE m_movSpeed
            if (m_movSpeed < carAttr.Speed)
                m_movSpeed += carAttr.Accelerate * m_accScale * Time.deltaTime;
            else
                m_movSpeed = carAttr.Speed;
            // m_movSpeed rises by Accelerate * m_accScale per second until it reaches Speed, then
            // is held there; with Accelerate 4 during a sprint (scale 2) it gains 8 per second.
            // The shown velocity is the scaled speed times 10.
            PlayManager.Instance.ShowVelocity(m_movSpeed * m_movScale * 10f);

            // UPDATE m_distance
            m_distance += m_movSpeed * m_movScale * Time.deltaTime;

            // Moves along the car's local forward axis by the same amount added to m_distance.
            transform.Translate(Vector3.forward * m_movSpeed * m_movScale * Time.deltaTime);

            // UPDATE trackId
            switch (TouchPad.Direction)
            {
                case TouchDirection.Left:
                    // Lanes are clamped to 0..3. The running lane-change coroutine is stopped
                    // first so two of them never move the car at once.
                    // A swipe toward the wall from an outer lane does nothing and credits no overtake.
                    if (trackId == 0) break;
                    trackId = Mathf.Clamp(trackId - 1, 0, 3);
                    // StopCoroutine with a string only stops coroutines started with the same
                    // string, so both calls must use the name form.
                    StopCoroutine("ChangeTrack");
                    // The coroutine gets the new lane and also checks at the moment of the swerve
                    // for a car to overtake.
                    StartCoroutine("ChangeTrack", trackId);
                    break;
                case TouchDirection.Right:
                    if (trackId == 3) break;
                    trackId = Mathf.Clamp(trackId + 1, 0, 3);
                    StopCoroutine("ChangeTrack");
                    StartCoroutine("ChangeTrack", trackId);
                    break;
            }

            // IS STEALTH
            if (isStealth)
            {
                // Swaps to the stealth model once, on the first tick of stealth.
                if (!goStealth.activeSelf)
                {
                    goStealth.SetActive(true);
                    curFacade.gameObject.SetActive(false);
                }

                // Type 0 drains the bar over StealthInterval seconds and ends after that long;
                // type 1 lasts a fixed 10 s and leaves the bar alone.
                if (stealthType == 0)
                {
                    // With StealthInterval 5 the bar loses 20 per second, so a full bar empties in
                    // 5 s.
                    stealthVal -= 100 / carAttr.StealthInterval * Time.deltaTime;
                    if (Time.time - stealthTime >= carAttr.StealthInterval)
                    {
                        isStealth = false;
                        goStealth.SetActive(false);
                        curFacade.gameObject.SetActive(true);
                    }
                }
                else if (stealthType == 1)
                {
                    if (Time.time - stealthTime >= 10f)
                    {
                        isStealth = false;
                        goStealth.SetActive(false);
                        curFacade.gameObject.SetActive(true);
                    }
                }
            }
            // The bar refills outside stealth and during chest stealth; the clamp also keeps type
            // 0 drain from pushing it below 0.
            if (!isStealth || (isStealth && stealthType == 1))
                stealthVal = Mathf.Clamp(stealthVal + 100f / 60f * Time.deltaTime, 0, 100f);
            PlayManager.Instance.ShowStealth(stealthVal / 100f);

            // IS THRILLING
            if (isThrilling)
            {
                // Overtake boost lasts 2 s from the latest OverCar; with OverSpeedUp 0.2 the car
                // moves at 1.2 times its speed.
                m_movScale = 1f + carAttr.OverSpeedUp;

                if (!sprintEffect.activeSelf)
                    sprintEffect.SetActive(true);
                // The effect's world x and y are pinned every tick while its z is left unchanged.
                var pos = sprintEffect.transform.position;
                pos.x = 0f;
                pos.y = 5f;
                sprintEffect.transform.position = pos;

                if (Time.time - thrillingTime >= 2f)
                {
                    isThrilling = false;
                    m_movScale = 1f;
                    sprintEffect.SetActive(false);

                }
            }

            // IS ACCELERATE
            if (isAccelerate)
            {
                // An acceleration zone cancels the overtake boost and gives 1.3 times speed and
                // acceleration for 2 s.
                isThrilling = false;
                m_movScale = 1.3f;
                m_accScale = 1.3f;

                if (!sprintEffect.activeSelf)
                    sprintEffect.SetActive(true);
                var pos = sprintEffect.transform.position;
                pos.x = 0f;
                pos.y = 5f;
                sprintEffect.transform.position = pos;

                if (Time.time - accelerateTime >= 2f)
                {
                    isAccelerate = false;
                    m_movScale = 1f;
                    m_accScale = 1f;
                    sprintEffect.SetActive(false);
                }
            }

            // IS DECELERATE
            if (isDecelerate)
            {
                isThrilling = false;
                isAccelerate = false;

                // Decelerate zone halves speed for 2 s.
                // It also ends the acceleration and the effect of the boosts that it cancels.
                m_movScale = 0.5f;
                m_accScale = 1f;
                sprintEffect.SetActive(false);
                if (Time.time - decelerateTime >= 2f)
                {
                    isDecelerate = false;
                    m_movScale = 1f;
                }
            }

            // IS SPRINT
            if (isSprint)
            {
                // Sprint cancels every other speed mode and doubles speed and acceleration for
                // SprintInterval seconds.
                isThrilling = false;
                isDecelerate = false;
                isAccelerate = false;

                m_movScale = 2f;
                m_accScale = 2f;

                if (!sprintEffect.activeSelf)
                    sprintEffect.SetActive(true);
                if (!sprintShield.activeSelf)
                    sprintShield.SetActive(true);
                var pos = sprintEffect.transform.position;
                pos.x = 0f;
                pos.y = 5f;
                sprintEffect.transform.position = pos;

                if (Time.time - sprintTime >= carAttr.SprintInterval)
                {
                    isSprint = false;
                    m_movScale = 1f;
                    m_accScale = 1f;
                    sprintEffect.SetActive(false);
                    sprintShield.SetActive(false);
                    // The sprint clip was started looping, so the running loop has to be put back
                    // explicitly.
                    AudioManager.Instance.PlaySFX(runClip, true);
                }

                // Type 0 is the player-triggered sprint. It drains the 0–50 sprint bar over
                // SprintInterval seconds.
                if (sprintType == 0)
                    sprintVal -= 50 / carAttr.SprintInterval * Time.deltaTime;
            }
            // Refreshed every tick so the bar follows both sprint drain and energy pickups.
            PlayManager.Instance.ShowSprint(sprintVal / 50f);
        }

        /// <summary>
        /// A call during an active sprint is ignored, so it neither restarts the timer nor changes
        /// the type.
        /// </summary>
        public void Sprint(int type)
        {
            if (isSprint) return;
            isSprint = true;
            sprintTime = Time.time;
            sprintType = type;
            AudioManager.Instance.PlaySFX(sprintClip, true);
        }

        /// <summary>
        /// Ignored while stealth is active, so a chest during type 0 stealth does not extend it.
        /// </summary>
        public void Stealth(int type)
        {
            if (isStealth) return;
            isStealth = true;
            stealthTime = Time.time;
            stealthType = type;
            AudioManager.Instance.PlaySFX(stealthClip);
        }
        /// <summary>
        /// Casts from rayPoint up to OverRange against layer 9 only; a hit schedules OverCar 0.25 s
        /// later, and a collision with an AI in that window cancels it.
        /// </summary>
        IEnumerator ChangeTrack(int trackId)
        {
            if (Physics.Raycast(rayPoint.position, rayPoint.forward, carAttr.OverRange, 1 << 9))
            {
                Invoke("OverCar", 0.25f);
            }

            float targetX = 0f;
            switch (trackId)
            {
                case 0:
                    targetX = -2.25f;
                    break;
                case 1:
                    targetX = -0.75f;
                    break;
                case 2:
                    targetX = 0.75f;
                    break;
                case 3:
                    targetX = 2.25f;
                    break;
            }

            // Tilts the model 15 degrees toward the side it is moving to.
            curFacade.rotation = Quaternion.Euler(0f, 15f * Mathf.Sign(targetX - transform.position.x), 0f);

            // Moves sideways at 6 units per second, so one 1.5-unit lane shift takes about 0.25 s;
            // the loop stops within 0.05 and the position is then set exactly.
            while (Mathf.Abs(transform.position.x - targetX) > 0.05f)
            {
                var pos = transform.position;
                pos.x = Mathf.MoveTowards(pos.x, targetX, 6f * Time.deltaTime);
                transform.position = pos;
                yield return null;
            }

            // When a new swipe stops this coroutine mid-move, this reset is skipped, but the new
            // run sets its own tilt at once.
            curFacade.rotation = Quaternion.identity;

            var pos1 = transform.position;
            pos1.x = targetX;
            transform.position = pos1;
        }

        // 复活
        public void Revival()
        {
            // Refills the tank and grants a type 1 sprint, which does not drain the sprint bar.
            m_remainingOil = carAttr.OilCapacity;
            Sprint(1);
        }

        /// <summary>
        /// Switches to GameOver first, then clears every mode, effect and the shield, leaving the
        /// car at speed 0 with its normal model shown.
        /// </summary>
        private void PlayerDeath()
        {
            GameManager.ChangeState(GameState.GameOver);
            isAccelerate = false;
            isDecelerate = false;
            isSprint = false;
            isStealth = false;
            isThrilling = false;
            goShield.SetActive(false);
            goStealth.SetActive(false);
            curFacade.gameObject.SetActive(true);
            sprintEffect.SetActive(false);
            sprintShield.SetActive(false);
            m_movScale = 1f;
            m_accScale = 1f;
            m_movSpeed = 0;
            AudioManager.Instance.PlaySFX(null, false);
        }

        /// <summary>
        /// Chain example: overtakes at t = 10, 14 and 22 give counts 1, 2 and 1, because 22 - 14 is
        /// not under 6.
        /// </summary>
        private void OverCar()
        {
            AudioManager.Instance.PlaySFX(overClip);
            isThrilling = true;
            thrillingTime = Time.time;

            if (Time.time - m_lastOverTime < 6f)
                m_continuousOverCount++;
            else
                m_continuousOverCount = 1;
            if (m_continuousOverCount > m_maxContinuousOverCount)
                m_maxContinuousOverCount = m_continuousOverCount;

            PlayManager.Instance.ShowOverTips(m_continuousOverCount);
            m_lastOverTime = Time.time;
        }

        /// <summary>
        /// Each tag is tested separately, so one collider is handled by every branch whose tag it
        /// has.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("NextTrigger"))
            {
                RoadManager.Instance.UpdateRoad();
            }

            if (other.CompareTag("AI"))
            {
                // Sprint knocks AI cars aside with no penalty; stealth skips both branches.
                // Otherwise a shield absorbs one hit, and without one the car loses half its
                // speed.
                if (isSprint)
                {
                    other.GetComponent<AIController>().Hitted(transform.position);
                }
                if (!isSprint && !isStealth)
                {
                    if (goShield.activeSelf)
                    {
                        goShield.SetActive(false);
                        other.GetComponent<AIController>().Hitted(transform.position);
                    }
                    else
                    {
                        // Vibrates only while the shock setting is on; an unset key counts as on.
                        if (PlayerPrefs.GetInt(MyConst.SHOCK_KEY, 1) == 1)
                            Handheld.Vibrate();

                        // A hit cancels a pending overtake from the last lane change and breaks
                        // the chain.
                        if (IsInvoking())
                            CancelInvoke("OverCar");
                        m_continuousOverCount = 0;

                        m_movSpeed *= 0.5f;
                        other.GetComponent<AIController>().Hitted(transform.position);
                    }
                }
            }

            if (other.CompareTag("AccelerateArea"))
            {
                accelerateTime = Time.time;
                isAccelerate = true;
            }

            if (other.CompareTag("DecelerateArea"))
            {
                decelerateTime = Time.time;
                isDecelerate = true;
            }

            if (other.CompareTag("Energy"))
            {
                // Energy fills the bar unless a type 0 sprint is draining it.
                if (!isSprint || (isSprint && sprintType == 1))
                {
                    sprintVal = Mathf.Clamp(sprintVal + 1f, 0, 50f);
                    PlayManager.Instance.ShowSprint(sprintVal / 50f);
                }
                StartCoroutine(EnergySFX());
                // The effect is parented to the car and removed after 1.05 s; EnergySFX plays its
                // sound 0.9 s after pickup.
                Destroy(Instantiate(energyEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity, transform), 1.05f);
                Destroy(other.gameObject);
            }

            if (other.CompareTag("TreasureChest"))
            {
                // Random.Range with int bounds excludes the maximum, so shield, sprint and stealth
                // each have a one-in-three chance.
                switch (Random.Range(0, 3))
                {
                    case 0:
                        goShield.SetActive(true);
                        break;
                    case 1:
                        Sprint(1);
                        break;
                    case 2:
                        Stealth(1);
                        break;
                }
                // The trigger sits on a child, so the parent is destroyed to remove the whole
                // chest.
                Destroy(other.transform.parent.gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Refuelling starts on leaving the oil box; clearing nextOilBox makes the next tick
            // raycast for the following station.
            if (other.CompareTag("OilBox"))
            {
                AudioManager.Instance.PlaySFX(tostationClip);
                RoadManager.Instance.UpdateOilStation();
                nextOilBox = null;
                StartCoroutine(ReplyOil());
            }

            // Driving through an AI car in stealth counts as an overtake once the car leaves its
            // trigger.
            if (other.CompareTag("AI") && isStealth)
            {
                OverCar();
            }
        }

        IEnumerator EnergySFX()
        {
            yield return new WaitForSeconds(0.9f);
            AudioManager.Instance.PlaySFX(energyClip);
        }

        /// <summary>
        /// Adds 12% of capacity per second for at most 5 s, so one station restores up to 60% of
        /// the tank; with capacity 100 that is 12 per second and 60 in all, stopping early once
        /// full.
        /// </summary>
        IEnumerator ReplyOil()
        {
            var time = 0f;
            while (time < 5)
            {
                m_remainingOil += carAttr.OilCapacity * 0.2f * 0.6f * Time.deltaTime;
                if (m_remainingOil >= carAttr.OilCapacity)
                {
                    m_remainingOil = carAttr.OilCapacity;
                    yield break;
                }

                time += Time.deltaTime;
                yield return null;
            }
            if (m_remainingOil > carAttr.OilCapacity)
                m_remainingOil = carAttr.OilCapacity;
        }

    }
}
