-- Tabel user aplikasi untuk RUNTIME.SECURITY.CUser (login) dan CSecurity.ShowUserManagement.
-- [Password] disimpan hasil CSecurity.Encrypt; 'oRuvkChs2HI=' = Encrypt("admin").
CREATE TABLE [Users] (
	[UserName] varchar(50) NOT NULL PRIMARY KEY,
	[Password] varchar(100) NOT NULL,
	[IsOnline] bit NOT NULL DEFAULT 0
);
INSERT INTO [Users] ([UserName], [Password], [IsOnline]) VALUES ('admin', 'oRuvkChs2HI=', 0);
