/*
 * Hands out sequential parameter IDs, starting from a resettable value.
 */
namespace MelnoRio.Powerlink.OpenConfigurator
{
    class ParameterIdManager
    {
        int _nParameterId;

        public ParameterIdManager(int nStartParameterId)
        {
            _nParameterId = nStartParameterId;
        }

        internal void ResetParameterId(int nParameterId)
        {
            _nParameterId = nParameterId;
        }
        /// <summary>
        /// Returns the current ID and then advances, so start 1000 gives 1000, then 1001.
        /// </summary>
        internal int GetAndIncreaseParameterId()
        {
            int nParameterId = _nParameterId;
            _nParameterId++;
            return nParameterId;
        }
    }
}
