CREATE TABLE Customer
(
    CustomerNumber nvarchar(10) NOT NULL PRIMARY KEY,
    CustomerName nvarchar(50) NOT NULL,
    CustomerCreditLimit money NULL,
    CustomerType nvarchar(20) NOT NULL,
    CustomerYtdSales money NULL,
    CustomerHoldRules nvarchar(50) NOT NULL
)
GO

INSERT INTO Customer (CustomerNumber, CustomerName, CustomerCreditLimit, CustomerType, CustomerYtdSales, CustomerHoldRules)
VALUES ('0001', 'Alder Hardware', 5000, 'Retail', 4500, 'Hold over credit limit')
INSERT INTO Customer (CustomerNumber, CustomerName, CustomerCreditLimit, CustomerType, CustomerYtdSales, CustomerHoldRules)
VALUES ('0002', 'Birch Supplies', 20000, 'Wholesale', 3000, 'Never hold')
INSERT INTO Customer (CustomerNumber, CustomerName, CustomerCreditLimit, CustomerType, CustomerYtdSales, CustomerHoldRules)
VALUES ('0003', 'Cedar Traders', NULL, 'Retail', NULL, 'Never hold')
GO

CREATE PROCEDURE GetCustomer @CustomerNumber nvarchar(10)
AS
SELECT CustomerName, CustomerCreditLimit, CustomerType, CustomerYtdSales, CustomerHoldRules
FROM Customer
WHERE CustomerNumber = @CustomerNumber
GO
