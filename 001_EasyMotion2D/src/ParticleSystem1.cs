/*
 * Groups a named set of Unity particle emitter, animator and renderer references with a list of
 * particle items that the constructor creates empty.
 */
using System.Collections.Generic;
using UnityEngine;

    public class ParticleSystem1
    {
        public string Name;
        public ParticleEmitter particleEmitter;
        public ParticleAnimator particleAnimator;
        public ParticleRenderer particleRenderer;
        public List<ParticleItem> ParticleItems;

        public ParticleSystem1()
        {
            ParticleItems = new List<ParticleItem>();
        }
    }
