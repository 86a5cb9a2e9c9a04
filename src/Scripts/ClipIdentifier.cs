/*
 * Lists identifiers for the game's sound clips: music, ball and shield hits, game start and over,
 * and menu sounds.
 */
using UnityEngine;

namespace Game
{
    public enum ClipIdentifier
    {
        Default,
        
        MenuMusic,
        GameMusic,
        
        ShieldLoop,
        BallHitPlayer,
        BallHitShield,
        BallHitWall,
        BallHitBall,
        
        GameOver,
        GameStart,
        
        MenuButtonBack,
        MenuButton,
        NewHighScore
    }
}
