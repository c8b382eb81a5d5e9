/*
 * Declares one private particle list for each body compartment, from the stomach through the
 * circulation, plus a hidden group, and takes a particle list at construction.
 */
using System.Collections.Generic;

public class ParticleRepartition
{
    private List<Particle> _hidden;

    private List<Particle> _stomach;

    private List<Particle> _liver;

    private List<Particle> _kidneys;

    private List<Particle> _bladder;

    private List<Particle> _colon;

    private List<Particle> _rectum;

    private List<Particle> _circulation;

    public ParticleRepartition(List<Particle> particles)
    {
        
    }
}
