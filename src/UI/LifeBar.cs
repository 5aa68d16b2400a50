/*
 * Wraps a Slider on the same object as a life bar. UpdateMaxLife sets both the maximum and the
 * current value, so the bar shows as full.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Slider))]
    public class LifeBar : MonoBehaviour
    {
        private Slider _life;

        private void Awake()
        {
            this._life = this.GetComponent<Slider>();
        }

        public void UpdateLife(float life)
        {
            this._life.value = life;
        }

        public void UpdateMaxLife(float life)
        {
            this._life.maxValue = life;
            this._life.value = life;
        }
    }
}
