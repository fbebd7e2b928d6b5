/*
 * Draws isolator meshes through a camera command buffer. OnEnable creates or clears the buffer and
 * registers it at the shared camera event. Before each render, RenderIsolators re-records the
 * buffer with one DrawMesh for every isolator in IsolatorSystem.instance whose type matches this
 * component's type. The sequence field picks the colour target. Disabling, or finding the
 * component inactive during a render, unregisters the buffer, and it is registered again on the
 * next enable.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class IsolatorRenderer : MonoBehaviour
{
    public enum Sequence
    {
        ForwardPostRender = 0,
        DeferredGBuffer = 10,
    }

    public Isolator.Type type;
    public Sequence sequence;
    private Camera cam;
    /// <summary>
    /// Static, so every instance registers and unregisters at this same event; OnEnable writes it
    /// back to AfterForwardAlpha each time.
    /// </summary>
    private static CameraEvent camEvent = CameraEvent.AfterForwardAlpha;
    public CommandBuffer cmdBuffer;

    public void Awake()
    {
        cam = GetComponent<Camera>();
    }

    public void OnDisable()
    {
        cam = GetComponent<Camera>();
        if (cmdBuffer != null)
        {
            // Only removes the buffer from the camera; the object is kept so OnEnable can reuse
            // it.
            cam.RemoveCommandBuffer(camEvent, cmdBuffer);
        }
    }

    public void OnEnable()
    {
        camEvent = CameraEvent.AfterForwardAlpha;
        cam = GetComponent<Camera>();

        if (cmdBuffer == null)
        {
            cmdBuffer = new CommandBuffer();
        }
        else
        {
            // A reused buffer is emptied so commands from an earlier enable are not replayed.
            cmdBuffer.Clear();
        }
        cmdBuffer.name = "PostRender Isolators";

        // Removing before adding keeps the buffer registered once when OnEnable runs again on a
        // camera that still holds it.
        gameObject.GetComponent<Camera>().RemoveCommandBuffer(camEvent, cmdBuffer);
        gameObject.GetComponent<Camera>().AddCommandBuffer(camEvent, cmdBuffer);
    }

    void OnPreRender()
    {
        RenderIsolators();
    }


    public void RenderIsolators()
    {
        // Covers direct calls made while the object is inactive or the component is disabled; the
        // buffer is detached so stale draws stop.
        bool isValid = gameObject.activeInHierarchy && enabled;

        if (!isValid)
        {
            OnDisable();
            return;
        }

        CommandBuffer buf = null;
        if (cmdBuffer != null)
        {
            buf = cmdBuffer;
            // The buffer is refilled every frame, so it is emptied first; otherwise draws would
            // pile up frame after frame.
            buf.Clear();
        }
        else
        {
            OnEnable();
        }

        IsolatorSystem isolatorSystem = IsolatorSystem.instance;

        buf.SetRenderTarget(BuiltinRenderTextureType.CameraTarget);


        // Rendering main
        if (sequence == Sequence.ForwardPostRender)
        {
            foreach (Isolator isolator in isolatorSystem.m_Isolators)
            {
                if (isolator.m_Type == this.type)
                {
                    buf.DrawMesh(isolator.mesh, isolator.transform.localToWorldMatrix, isolator.m_Material);
                }
            }
        }

        if (sequence == Sequence.DeferredGBuffer)
        {
            // The deferred path writes colour into GBuffer0 and keeps the camera target as depth,
            // replacing the target set above.
            buf.SetRenderTarget(BuiltinRenderTextureType.GBuffer0, BuiltinRenderTextureType.CameraTarget);

            foreach (Isolator isolator in isolatorSystem.m_Isolators)
            {
                if (isolator.m_Type == this.type)
                {
                    buf.DrawMesh(isolator.mesh, isolator.transform.localToWorldMatrix, isolator.m_Material);
                }
            }
        }
    }
}
