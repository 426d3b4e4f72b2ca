// Indexes ParticleController.prefabList (ParticleController.ParticleCount = 2).
public enum ParticleType
{
    TorchFire,
    Fire,
}
