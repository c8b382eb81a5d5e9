namespace DevenirDuMedicament.Utils
{
    public interface INormalizedAnimation
    {
        /// <summary>
        /// Time runs from 0 (start) to 1 (end).
        /// </summary>
        void SetNormalizedTime(float time);
    }
}
