/*
 * Runs the base boss update, then has each segment check the boss's damage against its own
 * threshold. Once every segment is broken, it plays the Aperture animation, only once.
 */
using UnityEngine;

public class SegmentedBossController : BossController 
{
    public AnimatedSprite Aperture;
    private bool ApertureClosed = true;

	public BossSegment[] Segments;

	void Update () 
	{
        base.Update();

		int total = 0;
		foreach(BossSegment segment in Segments)
		{	
			if(!segment.CheckHealh(MaxHealth, Health))
				total++;
		}
        // With no segments, both counts are zero, so the aperture opens on the first frame. An
        // unassigned Aperture is skipped.
        if (total == Segments.Length && ApertureClosed && Aperture)
        {
            ApertureClosed = false;
            Aperture.Play();
        }
	}
}
