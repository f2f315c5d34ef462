/*
 * Renders a mirror camera from a coroutine instead of every frame. Start disables the camera's
 * automatic rendering, caches the local player and starts the loop; OnEnable restarts the loop and
 * OnDisable stops it. The initialised flag keeps OnEnable, which Unity calls before Start, from
 * starting the loop before the fields are set. While the local player is outside the ship room,
 * the loop polls every 0.25 s without rendering; inside, it renders once and then waits 1 / cap
 * seconds.
 */
using System.Collections;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.MirrorDecor
{
    internal class MirrorCameraFramerateController : MonoBehaviour
    {
        private Camera mirrorCamera = null!;
        private GameNetcodeStuff.PlayerControllerB localPlayerController = null!;
        private Coroutine? renderCoroutine;
        private bool initialised;

        private void Start()
        {
            mirrorCamera = GetComponent<Camera>();
            localPlayerController = StartOfRound.Instance.localPlayerController;
            mirrorCamera.enabled = false;
            initialised = true;
            StartRenderCoroutine();
        }

        private void OnEnable()
        {
            StartRenderCoroutine();
        }

        private void OnDisable()
        {
            if (renderCoroutine == null) return;
            StopCoroutine(renderCoroutine);
            renderCoroutine = null;
        }

        private void StartRenderCoroutine()
        {
            // The null check prevents a second coroutine when Start and OnEnable both call this
            // method.
            if (!initialised || renderCoroutine != null) return;
            renderCoroutine = StartCoroutine(RenderCamera());
        }

        private IEnumerator RenderCamera()
        {
            var outsideShipWait = new WaitForSeconds(0.25f);

            while (true)
            {
                if (!localPlayerController.isInHangarShipRoom)
                {
                    yield return outsideShipWait;
                    continue;
                }

                mirrorCamera.Render();
                // The cap is clamped to at least 1. For example, a cap of 30 waits about 0.033 s,
                // and a cap of 0 or less waits 1 s.
                var fpsCap = Mathf.Max(1, ConfigManager.MirrorDecorFPSCap.Value);
                yield return new WaitForSeconds(1f / fpsCap);
            }
        }
    }
}
