/*
 * Pages through tutorial pictures one at a time, restarting at the first page on every enable and
 * hiding its own GameObject after the last page.
 */
using UnityEngine;

namespace LegendaryKart
{
    public class Tutorial : MonoBehaviour
    {
        [SerializeField]
        GameObject[] goPics;

        int index;

        private void OnEnable()
        {
            for (int i = 0; i < goPics.Length; i++)
            {
                goPics[i].SetActive(false);
            }
            index = 0;
            // An empty goPics array makes this throw IndexOutOfRangeException.
            goPics[index].SetActive(true);
        }

        public void OnResume()
        {
            goPics[index].SetActive(false);
            index++;
            if (index >= goPics.Length)
            {
                gameObject.SetActive(false);
            }
            else
            {
                goPics[index].SetActive(true);
            }

        }
    }
}
