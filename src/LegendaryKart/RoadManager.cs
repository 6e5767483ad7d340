/*
 * Builds an endless road by chaining randomly chosen segment prefabs end to end. Each new segment
 * is placed at the previous segment's NextPoint child, and spawned segments wait in a first-in,
 * first-out queue so the oldest can be removed. It also keeps a single oil station ahead, placed
 * farther away each time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LegendaryKart
{
    public class RoadManager : MonoBehaviour
    {
        [SerializeField] private GameObject[] roadPrefabs;
        [SerializeField] private Transform roadParent;
        [SerializeField] private Transform nextPointTr;
        [SerializeField] private int initRoadNumber;
        /// <summary>
        /// UpdateRoad removes the oldest segment only once the queue holds this many, so the count
        /// grows to this limit and then stays there.
        /// </summary>
        [SerializeField] private int roadNumberLimit;
        [SerializeField] private GameObject oilStationPrefab;

        private GameObject curOilStation;
        private int oilStationCount; 
        
        private Queue<GameObject> roadQueue;

        public static RoadManager Instance;

        private void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            roadQueue = new Queue<GameObject>();

            for (int i = 0; i < initRoadNumber; i++)
            {
                CreateRoad();
            }

            UpdateOilStation();
        }

        public void UpdateRoad()
        {
            // With a limit of 5 and 5 queued, one segment is destroyed (4) and one is created (5);
            // with 3 queued, none is destroyed and the count rises to 4.
            DestroyRoad();
            CreateRoad();
        }

        public void UpdateOilStation()
        {
            Vector3 pos = Vector3.zero;

            if (curOilStation != null)
            {
                pos = curOilStation.transform.position;
                Destroy(curOilStation);
            }
            // Each station is placed 250 + 50·n units forward of the previous one, where n is the
            // number placed so far: 250, then 550, then 900.
            curOilStation = Instantiate(oilStationPrefab, pos + Vector3.forward * (250 + 50 * oilStationCount), Quaternion.identity, transform);
            oilStationCount++;
        }

        private void CreateRoad()
        {
            int i = Random.Range(0, roadPrefabs.Length);
            var tr = Instantiate(roadPrefabs[i], nextPointTr.position, Quaternion.identity, roadParent).transform;
            // This becomes the spawn point for the next segment; a prefab without a NextPoint
            // child leaves it null, and the next CreateRoad then fails.
            nextPointTr = tr.Find("NextPoint");
            roadQueue.Enqueue(tr.gameObject);
        }

        private void DestroyRoad()
        {
            if (roadQueue.Count >= roadNumberLimit)
            {
                Destroy(roadQueue.Dequeue());
            }
        }
    }
}
