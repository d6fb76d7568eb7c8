/// <summary>
/// Ids of obstacles in the obstacle catalogue (Resources/XMLObstacles) that scripts name, e.g. to
/// pick the kill-feed icon (KillEventsManager). The values must match the catalogue's ids.
/// </summary>
public static class ObstacleID
{
    public const int Obstacle_SAWING_WRECKING_BALL = 1;
    public const int Obstacle_STATIC_SPIKES = 2;
    public const int LASER_GRID = 3;
    public const int Obstacle_SPINNER_3ROD = 4;
    public const int Obstacle_BOMB_WAVE_SPIKES = 5;
    public const int Obstalce_REACTING_CRUSHER = 6;
    public const int Obstacle_SAW = 7;
    public const int IDObstacle_SWINGING_AXE = 8;
    public const int Obstacle_BUCKET_BOWLING = 9;
    public const int Trigger_HOMING_MISSILE = 10;
    public const int IDObstacle_BLACK_HOLD = 11;
}
