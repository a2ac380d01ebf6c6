-- Contoh database "sales" untuk DBtoTextFile: kolom teks, angka, tanggal dan bit.
CREATE TABLE [Customer] (
	[CustomerID] int IDENTITY(1,1) PRIMARY KEY,
	[Name] varchar(50) NOT NULL,
	[City] varchar(30) NULL,
	[Credit] money NULL,
	[Joined] datetime NULL,
	[Active] bit NOT NULL DEFAULT 1
);
INSERT INTO [Customer] ([Name], [City], [Credit], [Joined], [Active]) VALUES ('Budi Santoso', 'Jakarta', 1500000, '2007.03.14 00:00:00', 1);
INSERT INTO [Customer] ([Name], [City], [Credit], [Joined], [Active]) VALUES ('Siti Rahma', 'Bandung', 250000.5, '2008.01.02 00:00:00', 1);
INSERT INTO [Customer] ([Name], [City], [Credit], [Joined], [Active]) VALUES ('Andi Wijaya', 'Surabaya', 0, '2006.11.30 00:00:00', 0);
INSERT INTO [Customer] ([Name], [City], [Credit], [Joined], [Active]) VALUES ('Dewi Lestari', 'Jakarta', 725000, '2008.06.21 00:00:00', 1);
GO
CREATE TABLE [Orders] (
	[OrderID] int IDENTITY(1,1) PRIMARY KEY,
	[CustomerID] int NOT NULL,
	[OrderDate] datetime NOT NULL,
	[Amount] decimal(18,2) NOT NULL,
	[Paid] bit NOT NULL DEFAULT 0
);
INSERT INTO [Orders] ([CustomerID], [OrderDate], [Amount], [Paid]) VALUES (1, '2008.02.01 09:30:00', 125000.00, 1);
INSERT INTO [Orders] ([CustomerID], [OrderDate], [Amount], [Paid]) VALUES (1, '2008.02.15 14:00:00', 80000.50, 0);
INSERT INTO [Orders] ([CustomerID], [OrderDate], [Amount], [Paid]) VALUES (2, '2008.03.03 10:15:00', 310000.00, 1);
INSERT INTO [Orders] ([CustomerID], [OrderDate], [Amount], [Paid]) VALUES (4, '2008.07.01 16:45:00', 47500.25, 0);
