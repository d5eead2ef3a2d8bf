
/// <summary>
/// Sends a tutorial step to player/set_tutorial_step/. The low byte of allstep is the step and the
/// higher bits are kept apart. Some steps are replaced by a nearby step, then the step plus one is
/// joined back with the higher bits and sent.
/// </summary>
internal class TutorialStepPacket : Packet {
  internal TutorialStepPacket(ulong allstep) {
    if (World.UseDebugLog) {
      UnityEngine.Debug.Log("------------------------- PacketTutorialStep " + allstep);
    }

    ulong step = allstep & (ulong)byte.MaxValue;
    // 18446744073709551360 is 2^64 minus 256, so main is allstep with its low byte cleared.
    ulong main = allstep & 18446744073709551360ul;

    // The checks run in order, and steps 7 to 11 all become 6.
    if (step.Equals(10ul)) {
      step = 6ul;
    }

    if (step.Equals(11ul)) {
      step = 6ul;
    }

    if (step.Equals(7ul)) {
      step = 6ul;
    }

    if (step.Equals(8ul)) {
      step = 6ul;
    }

    if (step.Equals(9ul)) {
      step = 6ul;
    }

    // Steps 15 to 20 all become 14.
    if (step.Equals(15ul)) {
      step = 14ul;
    }

    if (step.Equals(16ul)) {
      step = 14ul;
    }

    if (step.Equals(17ul)) {
      step = 14ul;
    }

    if (step.Equals(18ul)) {
      step = 14ul;
    }

    if (step.Equals(19ul)) {
      step = 14ul;
    }

    if (step.Equals(20ul)) {
      step = 14ul;
    }

    // Step 21 becomes 22, 24 becomes 25 and 3 becomes 2.
    if (step.Equals(21ul)) {
      step = 22ul;
    }

    if (step.Equals(24ul)) {
      step = 25ul;
    }

    if (step.Equals(3ul)) {
      step = 2ul;
    }

    // Steps 45 to 47 become 44, and 48 becomes 49; 49, 50 and 51 stay as they are.
    if (step.Equals(45ul)) {
      step = 44ul;
    }

    if (step.Equals(46ul)) {
      step = 44ul;
    }

    if (step.Equals(47ul)) {
      step = 44ul;
    }

    if (step.Equals(48ul)) {
      step = 49ul;
    }

    if (step.Equals(49ul)) {
      step = 49ul;
    }

    if (step.Equals(50ul)) {
      step = 50ul;
    }
    
    if (step.Equals(51ul))
    {
        step = 51ul;
    }

    allstep = (ulong)(step + 1); 
    // Casting to uint keeps only the low 32 bits of main. Example: allstep 265 gives step 9, which
    // maps to 6 and then becomes 7; joined with main 256 this sends 263.
    allstep = (uint)((uint)main | (uint)allstep);
    m_form.AddField("step", allstep.ToString());
  }

  internal override string GetAddUrl() {
    return "player/set_tutorial_step/";
  }
}
