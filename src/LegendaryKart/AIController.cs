/*
 * Drives an AI kart that stays idle until ReActive subscribes it to GameManager.PlayingEvent,
 * after which each event moves it forward at m_movSpeed units per second. Its lane index comes
 * from its starting x. Hitted shifts that index by one lane, and the ChangeTrack coroutine slides
 * the kart to the new lane's centre. isOperating makes Hitted ignore further hits until the slide
 * ends.
 */
using UnityEngine;

namespace LegendaryKart
{
    public class AIController : MonoBehaviour
    {
        bool isActivated;
        bool isOperating;
        [SerializeField]
        private float m_movSpeed = 10f;

        private int trackId;
        // Start is called before the first frame update
        void Start()
        {
            // Lane boundaries at x = -1.5, 0 and 1.5 give lanes 0 to 3; for example, a start at x
            // = -0.75 falls in lane 1.
            if (transform.position.x < -1.5f)
                trackId = 0;
            else if (transform.position.x < 0)
                trackId = 1;
            else if (transform.position.x < 1.5f)
                trackId = 2;
            else
                trackId = 3;
        }

        private void OnDestroy()
        {
            GameManager.PlayingEvent -= GamePlaying;
        }

        /// <summary>
        /// 被攻击了
        /// </summary>
        public void Hitted(Vector3 position)
        {
            if (isOperating)
                return;
            var dir = position - transform.position;

            // Moves one lane away from the side that was hit. A hit from dead ahead picks left or
            // right at random. trackId stays within the outer lanes -1..4.
            if (dir.x < 0)
                trackId += 1;
            else if (dir.x > 0)
                trackId -= 1;
            else
                trackId += (int)Mathf.Sign(UnityEngine.Random.Range(-0.5f, 0.5f));
            trackId = Mathf.Clamp(trackId, -1, 4);

            // A coroutine started by its string name can only be stopped by that same name, so
            // both calls use "ChangeTrack".
            StopCoroutine("ChangeTrack");
            StartCoroutine("ChangeTrack", trackId);
        }

        System.Collections.IEnumerator ChangeTrack(int trackId)
        {
            float targetX = 0f;
            isOperating = true;
            // Lane centres are 1.5 apart, so lane n maps to -2.25 + 1.5 * n and the clamped range
            // -1..4 spans -3.75 to 3.75; any other index leaves targetX at 0.
            switch (trackId)
            {
                case -1: targetX = -3.75f; break;
                case 0: targetX = -2.25f; break;
                case 1: targetX = -0.75f; break;
                case 2: targetX = 0.75f; break;
                case 3: targetX = 2.25f; break;
                case 4: targetX = 3.75f; break;
                default: break;
            }
            // The kart moves at 9 units per second, and once it is within 0.05 its x is snapped
            // exactly to targetX so it stays centred in the lane.
            while (Mathf.Abs(transform.position.x - targetX) > 0.05f)
            {
                Vector3 position = transform.position;
                position.x = Mathf.MoveTowards(position.x, targetX, 9f * Time.deltaTime);
                transform.position = position;
                yield return null;
            }
            Vector3 vec = transform.position;
            vec.x = targetX;
            transform.position = vec;
            isOperating = false;
        }
        public void ReActive()
        {
            // The flag stops repeated trigger entries from subscribing GamePlaying more than once;
            // OnDestroy removes the subscription.
            if (!isActivated)
            {
                isActivated = true;
                GameManager.PlayingEvent += GamePlaying;
            }
        }

        private void GamePlaying()
        {
            if (!isActivated)
                return;
            transform.Translate(Vector3.forward * m_movSpeed * Time.deltaTime);
        }
    }
}
