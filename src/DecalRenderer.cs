/*
 * Renders projected decals through a CommandBuffer attached to this object's camera. OnEnable
 * picks the camera event from sequence (after forward alpha for both forward modes, before
 * lighting for deferred) and attaches the buffer; OnDisable detaches it. Every OnPreRender clears
 * and refills the buffer. It first binds optional textures from the normals, mask and depth
 * cameras. It then draws a cube mesh with each decal's material from the DecalSystem lists that
 * sequence selects. The component also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class DecalRenderer : MonoBehaviour {
	public Mesh m_CubeMesh;
    public Sequence sequence;
    /// <summary>
    /// The enum values are fixed integers with gaps, not consecutive.
    /// </summary>
    public enum Sequence {
        ForwardPostRender = 0,
        ForwardBloodMask = 5,
        DeferredGBuffer = 10,
    };

    private Camera cam;
	public CommandBuffer cmdBuffer;
	public Camera depthCamera;
	public Camera maskCamera;
	public Camera normalsCamera;
    
    /// <summary>
    /// Held per DecalRenderer. OnEnable sets the event, and OnDisable
    /// removes its buffer at that same event.
    /// </summary>
    private CameraEvent camEvent = CameraEvent.AfterForwardAlpha;

	public void Awake()
	{
		cam = GetComponent<Camera>();
	}

	public void OnDisable()
	{
		cam = GetComponent<Camera>();
		if (cmdBuffer != null)
		{
			cam.RemoveCommandBuffer(camEvent, cmdBuffer);
		}
	}

	public void OnEnable()
	{
        if(sequence == Sequence.ForwardPostRender || sequence == Sequence.ForwardBloodMask) {
            camEvent = CameraEvent.AfterForwardAlpha;
        } else {
            camEvent = CameraEvent.BeforeLighting;
        }
		
		cam = GetComponent<Camera>();
		// The buffer is reused across enable cycles and cleared rather than replaced.
		if (cmdBuffer == null)
		{
			cmdBuffer = new CommandBuffer();
		}
		else
		{
			cmdBuffer.Clear();
		}
		cmdBuffer.name = "PostRender Decals";

		// Removing first means repeated OnEnable calls never attach the same buffer twice at this
		// event.
		gameObject.GetComponent<Camera>().RemoveCommandBuffer(camEvent, cmdBuffer);
		gameObject.GetComponent<Camera>().AddCommandBuffer(camEvent, cmdBuffer);
	}

	void OnPreRender()
	{
		RenderDecals();
	}

	public void RenderDecals()
	{
		// While inactive, the buffer is detached and nothing is drawn.
		bool active = gameObject.activeInHierarchy && enabled;

		if (!active)
		{
			OnDisable();
			return;
		}

		CommandBuffer currentBuffer = null;

		if (cmdBuffer != null)
		{
			currentBuffer = cmdBuffer;
			// Clearing each frame keeps draw calls from piling up across frames.
			currentBuffer.Clear();
		}
		else
		{
			OnEnable();
		}

		DecalSystem ds = DecalSystem.instance;

		int normalsId = Shader.PropertyToID("_NormalsCopy");

		if (normalsCamera != null)
		{
			// A size of -1 means the camera's pixel size. The normals camera's target is copied
			// into a temporary texture that is released at the end of this method.
			currentBuffer.GetTemporaryRT(normalsId, -1, -1);
			currentBuffer.Blit(normalsCamera.targetTexture, normalsId);
		}

		if (maskCamera != null)
		{
			// This and _DepthScene are set as global textures so any decal shader can sample them.
			currentBuffer.SetGlobalTexture("_DecalMask", maskCamera.targetTexture);
		}

		if (depthCamera != null)
		{
			currentBuffer.SetGlobalTexture("_DepthScene", depthCamera.targetTexture);
		}

        // The camera's own render texture, when it has one, replaces the default camera target.
        currentBuffer.SetRenderTarget(BuiltinRenderTextureType.CameraTarget);

        if (GetComponent<Camera>().targetTexture != null) {
            currentBuffer.SetRenderTarget(new RenderTargetIdentifier(GetComponent<Camera>().targetTexture));
        }

        if (sequence == Sequence.ForwardPostRender) {
            foreach (Decal d in ds.m_DecalsPost) {
                currentBuffer.DrawMesh(m_CubeMesh, d.transform.localToWorldMatrix, d.m_Material);
            }
        }

        if (sequence == Sequence.ForwardBloodMask) {
            foreach (Decal d in ds.m_DecalsBloodPool) {
                currentBuffer.DrawMesh(m_CubeMesh, d.transform.localToWorldMatrix, d.m_Material);
            }
        }

        if (sequence == Sequence.DeferredGBuffer) {            
            // In deferred mode, diffuse decals go to GBuffer0 and normal decals to GBuffer2, each
            // with camera depth; the last group writes to both at once.
            currentBuffer.SetRenderTarget(BuiltinRenderTextureType.GBuffer0, BuiltinRenderTextureType.CameraTarget);

            foreach ( Decal d in ds.m_DecalsDiffuse ) {
                currentBuffer.DrawMesh(m_CubeMesh, d.transform.localToWorldMatrix, d.m_Material);
            }

            currentBuffer.SetRenderTarget(BuiltinRenderTextureType.GBuffer2, BuiltinRenderTextureType.CameraTarget);

            foreach ( Decal d in ds.m_DecalsNormals ) {
                currentBuffer.DrawMesh(m_CubeMesh, d.transform.localToWorldMatrix, d.m_Material);
            }

            RenderTargetIdentifier[] mrt = new RenderTargetIdentifier[2]{
                BuiltinRenderTextureType.GBuffer0,
                BuiltinRenderTextureType.GBuffer2
            };

            currentBuffer.SetRenderTarget(mrt, BuiltinRenderTextureType.CameraTarget);

            foreach ( Decal d in ds.m_DecalsBoth ) {
                currentBuffer.DrawMesh(m_CubeMesh, d.transform.localToWorldMatrix, d.m_Material);
            }
        }

        currentBuffer.ReleaseTemporaryRT(normalsId);
    }
}
