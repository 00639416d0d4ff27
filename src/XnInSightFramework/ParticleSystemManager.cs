/*
 * Provides one shared, lazily created instance with an Update(dt) method that does no work.
 */
namespace XnInSightFramework
{
    public class ParticleSystemManager
    {
        private static ParticleSystemManager instance;

        public static ParticleSystemManager GetInstance() {
            return instance ?? (instance = new ParticleSystemManager());
        }

        public void Update(float dt) { }
    }
}
