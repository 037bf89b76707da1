// PLACEHOLDER (to be replaced): engine components.
namespace UnityEngine
{
	public class Rigidbody : Component { }
	public class Collider : Component { }
	public class Animation : Behaviour { internal void Tick(float dt) { } }
	public class AudioSource : Behaviour { }
	public class Renderer : Component { }
	public class ParticleSystem : Component { }
	public class ParticleEmitter : Component { }
	public class HingeJoint : Component { }
	public class GUITexture : Behaviour { }
}
