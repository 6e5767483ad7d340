/*
 * Activates the linked AIController when an object tagged Player enters this trigger.
 */
using UnityEngine;

namespace LegendaryKart {
    public class AITrigger : MonoBehaviour
    {
        [SerializeField]
        private AIController controller;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
                controller.ReActive();
        }
    }
}
