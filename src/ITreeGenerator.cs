public interface ITreeGenerator
{
    bool Generate(int worldX, int worldY, int worldZ);
}
