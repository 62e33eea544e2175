/// <summary>
/// Declares standalone enums, each member given an explicit value; three of them use byte as their
/// underlying type, which limits their members to 0 through 255.
/// </summary>
public enum CloudServerRegion
{
	EU = 0,
	US = 1,
	Asia = 2,
	Japan = 3,
}

public enum ConnectionState
{
	Disconnected = 0,
	Connecting = 1,
	Connected = 2,
	Disconnecting = 3,
	InitializingApplication = 4,
}

/// <summary>
/// None takes 255, the largest byte value, keeping it apart from the low numbers.
/// </summary>
public enum CustomAuthenticationType : byte
{
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	None = 255,
}

internal enum JoinType
{
	CreateGame = 0,
	JoinGame = 1,
	JoinRandomGame = 2,
	JoinOrCreateOnDemand = 3,
}

/// <summary>
/// No member is 0, so default(LobbyType) matches no named value.
/// </summary>
public enum LobbyType : byte
{
	Default = 1,
	SqlLobby = 2,
}

public enum MatchmakingMode : byte
{
	FillRoom = 0,
	SerialMatching = 1,
	RandomMatching = 2,
}

public enum OnSerializeRigidBody
{
	OnlyVelocity = 0,
	OnlyAngularVelocity = 1,
	All = 2,
}

public enum OnSerializeTransform
{
	OnlyPosition = 0,
	OnlyRotation = 1,
	OnlyScale = 2,
	PositionAndRotation = 3,
	All = 4,
}

public enum PhotonLogLevel
{
	ErrorsOnly = 0,
	Informational = 1,
	Full = 2,
}

public enum PhotonTargets
{
	All = 0,
	Others = 1,
	MasterClient = 2,
	AllBuffered = 3,
	OthersBuffered = 4,
	AllViaServer = 5,
	AllBufferedViaServer = 6,
}

public enum ServerConnection
{
	MasterServer = 0,
	GameServer = 1,
	NameServer = 2,
}

public enum ViewSynchronization
{
	Off = 0,
	ReliableDeltaCompressed = 1,
	Unreliable = 2,
	UnreliableOnChange = 3,
}
