/*
 * Declares shared game types that have no behaviour of their own. These are enums for modes, map
 * object kinds, kill causes, music, game and UI states, interfaces for obstacle arrows, obstacle
 * visitors, player movement, music volume and skill box strategies, and two callback delegates.
 * Several enums give a second name to an existing value, so both names compare equal. Numeric
 * values and member names matter wherever they cross a boundary, such as game states shared with
 * the server or resource paths built from enum names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public delegate void OnEndCallback();

public enum HammerMode
{
	NORMAL = 0,
	/// <summary>
	/// Alias of NORMAL: both are 0 and compare equal.
	/// </summary>
	STANDARD = NORMAL,
	BOTH_SIDES = 1,
	ROTATING = 2,
}

public interface IObstacleArrowManager
{
	void updateBoundingBox();

	bool updateCost();

	void updateArrowIsDragging(bool active);

	void updateArrowIsHovering(bool active);
}

public interface IObstacleVisitor
{
	/// <summary>
	/// The overloads let a visitor handle ObstaclePipe apart from other obstacles; which one runs
	/// is chosen by the static type of the argument at the call.
	/// </summary>
	void Visit(Obstacle obstacle);

	void Visit(ObstaclePipe pipeObstacle);
}

public interface IPlayerMovement
{
	bool isInGoal();

	int currentTurnDegree();

	int currentCamMode();

	float currentTurnDegreeF();

	float currentTurnDegreeFX();

	void setCurrentTurnDegree(int value);

	void setCurrentTurnDegreeF(float value);

	void setCurrentTurnDegreeFX(float value);

	float turnDegrees();

	void executeJumpAnimation();

	void resetToLast();

	void resetToStart();

	void resetStrategy();
}

public enum CustomMapObjectType
{
	/// <summary>
	/// MapObject builds preview resource paths from these member names, so renaming one changes
	/// which prefab loads.
	/// </summary>
	GROUND_0 = 0,
	SAND = 1,
	WALL = 2,
	START = 3,
	GOAL = 4,
	CHECKPOINT = 5,
	ENV_OBJ = 6,
	GROUND_1 = 7,
	/// <summary>
	/// Values jump from 7 to 11; no member holds 8, 9 or 10.
	/// </summary>
	LANTERN = 11,
	ROCK = 12,
	RAILING = 13,
	WALL_1 = 14,
	WALL_2 = 15,
	WALL_3 = 16,
	RAILING_1 = 17,
	OBSTACLE = 18,
}

public enum KillEventType
{
	WRECKING_BALL = 0,
	SUICIDE = 1,
	SPIKES = 2,
	IN_WATER = 3,
	AXE = 4,
	BLACK_HOLE = 5,
	DEATH_GRID = 6,
	HIGH_SPEED = 7,
	ROTATOR = 8,
	SAW = 9,
	STUCK = 10,
}

public enum LootApparatOpenState
{
	IDLE = 0,
	CASTED = 1,
	HANDLE_TURNING = 2,
	BALL_FALLING = 3,
	SHOW_ITEM = 4,
}

public enum MagnetType
{
	PULL_ALWAYS = 0,
	PULL_ALTERNATE = 1,
	PULL_RANDOM = 2,
	PUSH_ALWAYS = 3,
	PUSH_ALTERNATE = 4,
	PUSH_RANDOM = 5,
	PUSH_PULL_ALTERNATE = 6,
	PUSH_PULL_RANDOM = 7,
}

public enum MusicType
{
	NONE = 0,
	MAIN_MENU = 1,
	GAME_LOBBY = 2,
	GAME_BUILDING = 3,
	GAME_RACE = 4,
	WIN = 5,
	LOSE = 6,
	TEAM_RACE_VOTE = 7,
}

public interface IMusicVolumeSettingChange
{
	void RefreshVolume(float volume);
}

public enum QuickEditMode
{
	NONE = 0,
	ROTATE_Y = 1,
	MOVE_Y = 2,
}

/// <summary>
/// Values 0 to 8 line up with the server GameState. NONE, HIGHTLIGHTS and the values from 11 on exist only here.
/// </summary>
public enum GameState
{
	NONE = -1,
	/// <summary>
	/// Several aliases below share this value, and .NET does not define which name Enum.ToString
	/// returns for it, so compare values, not strings.
	/// </summary>
	BUILDING = 0,
	ALL_READY = 1,
	TRANSITION_TO_START = 2,
	PRE_GAME = 3,
	GAME = 4,
	POST_GAME = 5,
	POINTS_SCREEN = 6,
	PODEST = 7,
	MAP_VOTE = 8,
	HIGHTLIGHTS = 9,
	DRIVING = 11,
	LEVEL_EDITOR_TEST = 12,
	LOADING = 13,
	SERVER_LINKING = 14,
	SERVER_MAIN_MENU = 15,
	TRANSITION_TO_PODEST = 16,
	// The building phase, under the names its readers use.
	AUTHORING = BUILDING,
	BEFORE_GAME = BUILDING,
	LOBBY = BUILDING,
	READY = BUILDING,
	ROUNDTIME = BUILDING,
	STARTING = BUILDING,
	WAITING = BUILDING,
}

public interface ISkillBoxStrategy
{
	void Update();

	byte chooseSkill(PlayerMovement playerMovement, SkillBox skillBox);

	/// <summary>
	/// Subscribers receive the positions as a List&lt;Vector3&gt; through the SkillBoxPlacement
	/// delegate.
	/// </summary>
	event SkillBoxPlacement requestBoxPlacements;
}

public delegate void SkillBoxPlacement(List<Vector3> positions);

public enum GamemodeSwitchState
{
	NEUTRAL = 0,
	ON = 1,
	OFF = 2,
}

public enum HornShopType
{
	HORN = 0,
	EMOTE = 1,
}

public enum SeasonPassElementType
{
	SKIN = 0,
	HORN = 1,
	OBSTACLE_EXP = 2,
	PLAYER_EXP = 3,
	LOOTBOX = 4,
	EMOTE = 5,
	/// <summary>
	/// COSMETIC aliases SKIN and shares value 0.
	/// </summary>
	COSMETIC = SKIN,
}

public enum SpecialEventType
{
	NONE = 0,
	WRECKING_BALL = 1,
	PIPES_EVENT = 2,
	MINI_WRECKING_BALL = 3,
	OBSTACLES_MADNESS = 4,
}

public enum eOrientationMode
{
	NODE = 0,
	TANGENT = 1,
}

public enum eWrapMode
{
	ONCE = 0,
	LOOP = 1,
}

public enum eEndPointsMode
{
	AUTO = 0,
	AUTOCLOSED = 1,
	EXPLICIT = 2,
}

public enum InterpolationMethod
{
	NORMAL = 0,
	PING = 1,
}

public enum TipState
{
	IDLE = 0,
	CUBE_IN = 1,
	PANEL_SCALE = 2,
	TEXT_IN = 3,
	TEXT_OUT = 4,
	PANEL_SCALE_DOWN = 5,
	CUBE_OUT = 6,
	TIPS_DISABLED = 7,
}

public enum KeyHintSprite
{
	/// <summary>
	/// NONE sits at -1 so SPACE through MOUSE keep values starting at 0.
	/// </summary>
	NONE = -1,
	SPACE = 0,
	WASD = 1,
	ARROWS = 2,
	R = 3,
	MOUSE = 4,
}

public enum TeamVoteState
{
	NO_VOTE = 0,
	/// <summary>
	/// NONE aliases NO_VOTE; values 0 to 2 follow the same order as the server TeamVoteState.
	/// </summary>
	NONE = NO_VOTE,
	VOTING_TEAM_MODE = 1,
	VOTING_TEAM_DISTR = 2,
}

public enum DeathCause
{
	UNKNOWN = 0,
	RESET = 1,
	DEADLY = 2,
}
